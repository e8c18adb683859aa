namespace net.obrenor.MediaEntity {
	public partial class PageSettings {
		private global::net.obrenor.Gui.PictureView pictureView;
		private global::Xamarin.Forms.Label labelAide;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageSettings));
			pictureView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "pictureView");
			labelAide = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "labelAide");
		}
	}
}
