namespace net.obrenor.MediaEntity {
	public partial class PageNote {
		private global::net.obrenor.Gui.PictureView pictureView;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageNote));
			pictureView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "pictureView");
		}
	}
}
