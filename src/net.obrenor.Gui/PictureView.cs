/*
 * The shared part of a picture view: it hands display and the aspect ratio to a native control
 * held in cControleNatif, and can run an optional tap callback through PageNavigator.
 */
using net.obrenor.Ext;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using XView = Xamarin.Forms.View;

namespace net.obrenor.Gui
{
  public partial class PictureView : XView, PictureViewNatif, IDisposable
  {
    public static readonly BindableProperty cControleNatifProperty = BindableProperty.Create(nameof(cControleNatif), typeof(PictureViewNatif), typeof(PictureView), default(PictureViewNatif), propertyChanged: (bindable, oldValue, newValue) => { });
    public PictureViewNatif cControleNatif
    {
      get { return (PictureViewNatif)GetValue(cControleNatifProperty); }
      set { SetValue(cControleNatifProperty, value); }
    }

    // Whether the view owns (disposes) the bitmap it is given.
    public enum AutoDisposeMode { No, DOT_NET_IMAGE }

    #region OnTap

    Action tapAction;
    /// <summary>
    /// Each setter wraps the given callback, and whichever one is assigned last, of either kind,
    /// replaces any earlier one.
    /// </summary>
    public System.Action cOnTapped_a { set => tapAction = () => PageNavigator.Current().Execute(this, value); }
    public System.Func<Task> cOnTapped_f { set => tapAction = () => PageNavigator.Current().Execute(this, value); }

    /// <summary>
    /// Runs the stored action, and does nothing if no callback was set.
    /// </summary>
    public void InvokeTap()
    {
      if (tapAction == null) return;
      tapAction();
    }

    #endregion

    public System.Nullable<double> cAspectRatioXsurY_nf64 { get => cControleNatif.cAspectRatioXsurY_nf64; }

    /// <summary>
    /// Disposing clears the native display by showing null with auto-dispose turned off.
    /// </summary>
    public void Dispose() => cControleNatif.affiche(null, AutoDisposeMode.No);
  }
}
