/*
 * Adds an attached cOnTap property that makes any view tappable: setting it adds a tap gesture
 * recognizer which passes the tapped view and the stored callback to
 * PageNavigator.Current().Execute.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace net.obrenor.Ext
{
  public static class ViewExt
  {
    /// <summary>
    /// The registered name is "cOnTap", cut from the getter's name; the value can be set only once,
    /// since a non-null old value throws.
    /// </summary>
    public static readonly BindableProperty cOnTapProperty = BindableProperty.CreateAttached(
          nameof(GetcOnTap).Substring(3), typeof(object), typeof(ViewExt), default(object), BindingMode.OneWay, null,
          (view, oldValue, newValue) =>
          {
            if (oldValue != null) throw new Exception("cOnTap");

            var TapGestureRecognizer = new TapGestureRecognizer();
            // Any value other than an Action is cast to Func<Task> each time the view is tapped.
            if (newValue is Action)
              TapGestureRecognizer.Tapped += (sdr, s_arg) => PageNavigator.Current().Execute((View)sdr, (Action)newValue);
            else
              TapGestureRecognizer.Tapped += (sdr, s_arg) => PageNavigator.Current().Execute((View)sdr, (Func<Task>)newValue);
            (((View)view).GestureRecognizers as ICollection<IGestureRecognizer>).Add(TapGestureRecognizer);
          }
          );
    public static object GetcOnTap(this BindableObject ùbo) => ùbo.GetValue(cOnTapProperty);
    public static void SetcOnTap(this BindableObject ùbo, object value) => ùbo.SetValue(cOnTapProperty, value);

  }
}
