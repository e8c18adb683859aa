namespace net.obrenor.Rin {
	public partial class MessagesPageSablier {
		private global::Xamarin.Forms.ContentView contentHost;
		private global::Xamarin.Forms.Grid hourglassOverlay;
		private global::Xamarin.Forms.ActivityIndicator hourglassIndicator;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MessagesPageSablier));
			contentHost = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "contentHost");
			hourglassOverlay = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "hourglassOverlay");
			hourglassIndicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator>(this, "hourglassIndicator");
		}
	}
}
