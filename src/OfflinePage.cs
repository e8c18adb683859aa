using net.obrenor.MediaEntity;

public sealed class OfflinePage: PageImage {
	/// <summary>
	/// The title key passes through cAjouteTabTelA_ts, then through cAjouteLangueA_s.
	/// </summary>
	public OfflinePage(): base(App.csInstanceUnique_a.cAjouteLangueA_s(App.csInstanceUnique_a.cAjouteTabTelA_ts(StringTable.Get(-1799258822)))) {
	}
}
