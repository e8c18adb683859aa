/*
 * Wraps content and caps the size it can request: each measure pass lowers the width and height
 * constraints to the set maxima before the content is measured.
 */
using Xamarin.Forms;

namespace net.obrenor.Gui
{
  public class ViewTailleMax : ContentView
  {
    #region BindableProperty

    /// <summary>
    /// Both maxima default to double.MaxValue, so nothing is capped until a value is set.
    /// </summary>
    public static readonly BindableProperty cTailleMaxX_f64Property = BindableProperty.Create(nameof(cTailleMaxX_f64), typeof(double), typeof(ViewTailleMax), double.MaxValue, propertyChanged: (bindable, oldValue, newValue) => { });
    public static readonly BindableProperty cTailleMaxY_f64Property = BindableProperty.Create(nameof(cTailleMaxY_f64), typeof(double), typeof(ViewTailleMax), double.MaxValue, propertyChanged: (bindable, oldValue, newValue) => { });

    #endregion

    public double cTailleMaxX_f64
    { get { return (double)GetValue(cTailleMaxX_f64Property); } set { SetValue(cTailleMaxX_f64Property, value); } }

    public double cTailleMaxY_f64
    { get { return (double)GetValue(cTailleMaxY_f64Property); } set { SetValue(cTailleMaxY_f64Property, value); } }

    protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
    {
      // With no content, the view requests an empty size. Example: with max X 300, a width
      // constraint of 500 measures the content at 300, while a constraint of 200 stays 200.
      if (Content == null) return new SizeRequest();
      return Content.Measure(widthConstraint > cTailleMaxX_f64 ? cTailleMaxX_f64 : widthConstraint, heightConstraint > cTailleMaxY_f64 ? cTailleMaxY_f64 : heightConstraint);
    }
  }
}
