namespace net.obrenor.MediaEntity {
	public partial class App {
		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(App));
		}
	}
}
