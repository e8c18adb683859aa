namespace net.obrenor.MediaEntity {
	public partial class PageAchat {
		private global::net.obrenor.Gui.PictureView dje_zKPBQXS85B6JQMC2_ejd;
		private global::Xamarin.Forms.Label dje_z9J7V5Y3C6A5Q8VZ_ejd;
		private global::Xamarin.Forms.Label dje_zTTC4EDNGMM5GWVTFR3RE2UGFVSQA_ejd;

		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageAchat));
			dje_zKPBQXS85B6JQMC2_ejd = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::net.obrenor.Gui.PictureView>(this, "dje_zKPBQXS85B6JQMC2_ejd");
			dje_z9J7V5Y3C6A5Q8VZ_ejd = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "dje_z9J7V5Y3C6A5Q8VZ_ejd");
			dje_zTTC4EDNGMM5GWVTFR3RE2UGFVSQA_ejd = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "dje_zTTC4EDNGMM5GWVTFR3RE2UGFVSQA_ejd");
		}
	}
}
