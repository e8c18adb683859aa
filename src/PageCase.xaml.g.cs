namespace net.obrenor.MediaEntity {
	public partial class PageCase {
		private global::net.obrenor.Gui.PictureView _pictureImage;
		private global::Xamarin.Forms.Grid _barreBasScroll;
		private global::net.obrenor.Gui.PictureView _pictureImageCoinBasGauche;
		private global::net.obrenor.Gui.PictureView _pictureImageCoinBasVersHome;
		private global::net.obrenor.Gui.PictureView _pictureImageCoinBasDroite;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageCase));
			_pictureImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "_pictureImage");
			_barreBasScroll = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_barreBasScroll");
			_pictureImageCoinBasGauche = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "_pictureImageCoinBasGauche");
			_pictureImageCoinBasVersHome = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "_pictureImageCoinBasVersHome");
			_pictureImageCoinBasDroite = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "_pictureImageCoinBasDroite");
		}
	}
}
