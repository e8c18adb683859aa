/*
 * The Android part of the picture view: it reports itself as its managed view, passes display
 * requests on to the native control, and sizes itself to fit the native aspect ratio inside the
 * given constraints.
 */
using XView = Xamarin.Forms.View;
using OContext = Android.Content.Context;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using net.obrenor.Ext;

namespace net.obrenor.Gui
{
  public partial class PictureView : PictureViewNatif
  {
    #region PictureViewNatif

    /// <summary>
    /// Always returns this view, and anything assigned to it is ignored.
    /// </summary>
    public PictureView cViewManagee_pv { get => this; set { } }

    // § PictureViewNatif
    public void affiche(object ùimage, AutoDisposeMode ùautoDispose_u8) => cControleNatif.affiche(ùimage, ùautoDispose_u8);

    // § Xamarin.Forms.View
    public void invalidateMeasure() => InvalidateMeasure();

    #endregion

    #region OnMeasure

    /// <summary>
    /// Example: constraints of 200x100 with a ratio of 1.5 give ai 2 &gt; 1.5, so the result is
    /// 150x100, while 100x200 gives 100x66.7; with no ratio or a zero constraint, an empty request
    /// is returned.
    /// </summary>
    protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
    {
      if (cAspectRatioXsurY_nf64 == null || widthConstraint == 0 || heightConstraint == 0) return default(SizeRequest);
      var ai = widthConstraint / heightConstraint;
      var aj = (double)(cAspectRatioXsurY_nf64);
      if (ai > aj)
        return new SizeRequest(new Xamarin.Forms.Size(heightConstraint * aj, heightConstraint), default(Xamarin.Forms.Size));
      else
        return new SizeRequest(new Xamarin.Forms.Size(widthConstraint, widthConstraint / aj), default(Xamarin.Forms.Size));
    }

    #endregion

  }
}
