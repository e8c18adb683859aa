namespace net.obrenor.MediaEntity {
	public partial class PageAcceuil {
		private global::Xamarin.Forms.ScrollView scrollView;
		private global::net.obrenor.Gui.PictureView premiereView;
		private global::net.obrenor.Gui.PictureView webView0;
		private global::net.obrenor.Gui.PictureView webView1;
		private global::net.obrenor.Gui.PictureView webView2;
		private global::net.obrenor.Gui.PictureView webView3;
		private global::net.obrenor.Gui.PictureView webView4;
		private global::net.obrenor.Gui.PictureView webView5;
		private global::net.obrenor.Gui.PictureView webView6;
		private global::net.obrenor.Gui.PictureView webView7;
		private global::net.obrenor.Gui.PictureView webView8;
		private global::net.obrenor.Gui.PictureView webView9;
		private global::net.obrenor.Gui.PictureView webView10;
		private global::net.obrenor.Gui.PictureView webView11;
		private global::net.obrenor.Gui.PictureView webView12;
		private global::net.obrenor.Gui.PictureView webView13;
		private global::net.obrenor.Gui.PictureView webView14;
		private global::net.obrenor.Gui.PictureView webView15;
		private global::net.obrenor.Gui.PictureView progressionView;
		private global::net.obrenor.Gui.PictureView linkView;
		private global::net.obrenor.Gui.PictureView noteView;
		private global::net.obrenor.Gui.PictureView settingsView;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageAcceuil));
			scrollView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "scrollView");
			premiereView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "premiereView");
			webView0 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView0");
			webView1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView1");
			webView2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView2");
			webView3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView3");
			webView4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView4");
			webView5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView5");
			webView6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView6");
			webView7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView7");
			webView8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView8");
			webView9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView9");
			webView10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView10");
			webView11 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView11");
			webView12 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView12");
			webView13 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView13");
			webView14 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView14");
			webView15 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "webView15");
			progressionView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "progressionView");
			linkView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "linkView");
			noteView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "noteView");
			settingsView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "settingsView");
		}
	}
}
