/*
 * Holds a 2D point and its length, plus a page image whose next view and kill handling depend on a
 * notes flag.
 */
using System;
using System.Threading.Tasks;
using net.obrenor.MediaEntity;

public sealed class Coordinates {
	public double X, Y;
	public double Norm() {
	// Length from the origin, e.g. X=3, Y=4 gives 5.
	return Math.Sqrt(X * X + Y * Y);
	}
	public enum DisplayOrientation {
	PCLandscape, PCLandscapeUpsidedown, PCPortrait, PCPortraitUpsidedown
	}
}

public sealed class NotePageImage: PageImage {
	readonly bool toNotes;
	public NotePageImage(bool toNotes): base(App.csInstanceUnique_a.cAjouteLangueA_s(App.csInstanceUnique_a.cAjouteTabTelA_ts(StringTable.Get(-1799258850)))) {
		this.toNotes = toNotes;
	}
	/// <summary>
	/// A new view is built on each read of this property.
	/// </summary>
	public override Xamarin.Forms.View cVueSuivante_v => toNotes ? new PageNote(): new PageAcceuil();

	public override Task onKillPendingAsync() {
	return toNotes ? TaskExtensions.CompletedTrue: base.onKillPendingAsync();
	}
}
