namespace net.obrenor.MediaEntity {
	public partial class PageAchat {
		private global::net.obrenor.Gui.PictureView _pictureImage;
		private global::Xamarin.Forms.Label _labelUnEpisode;
		private global::Xamarin.Forms.Label _labelTousEpisodes;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageAchat));
			_pictureImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "_pictureImage");
			_labelUnEpisode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "_labelUnEpisode");
			_labelTousEpisodes = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "_labelTousEpisodes");
		}
	}
}
