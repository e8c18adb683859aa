/*
 * Android view that draws one bitmap scaled to fit and centred, keeping its width-to-height ratio.
 * SetBitmap, or affiche after a cast to Bitmap, swaps the bitmap, updates the ratio and requests a
 * redraw. A new non-null ratio calls invalidateMeasure on cViewManagee_pv, so that must be set
 * first.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using net.obrenor.Gui;

public sealed class NativePictureView : View, PictureViewNatif
{
	#region Fields
	private Bitmap image;
	private double? aspectRatio;
	private PictureView view;
	private PictureView.AutoDisposeMode type;
	#endregion
	private readonly Paint paint = new Paint (PaintFlags.AntiAlias | PaintFlags.FilterBitmap | PaintFlags.Dither);
	public NativePictureView(Context context): base(context){}


	public override void Draw(global::Android.Graphics.Canvas canvas)
	{	
		if (image != null && Width > 0 && Height > 0 && image.Height>0)
		{
			var viewSurRatio = ((double)Width) / Height;
            var imageSurRatio = (double)cAspectRatioXsurY_nf64;
			RectF dest;
			// Image narrower than the view fills the height and is centred horizontally. Example:
			// 200x100 view, ratio 1 gives width 100 at x 50 to 150. Otherwise it fills the width.
			if (imageSurRatio < viewSurRatio)
			{
				var scaledWidth = Height * imageSurRatio;
				dest = new RectF((float)((Width - scaledWidth) / 2), 0, (float)((Width + scaledWidth) / 2), Height);
			}
			else
			{
				var scaledHeight = Width / imageSurRatio;
				dest = new RectF(0, (float)((Height - scaledHeight) / 2), Width, (float)((Height + scaledHeight) / 2));
			}
			canvas.DrawBitmap(image, new Rect(0, 0, image.Width, image.Height), dest, paint);
		}
	}

	public double? cAspectRatioXsurY_nf64 { get { return aspectRatio; } }
	void SetAspectRatio(double? value)
	{
		// An unchanged ratio returns early, and a null ratio never triggers remeasuring.
		if (value == aspectRatio)
			return;
		aspectRatio = value;
		if (value.HasValue)
	        cViewManagee_pv.invalidateMeasure();
	}

	public PictureView cViewManagee_pv { get { return view; } set { view = value; } }

	public void SetBitmap(Bitmap bitmap, PictureView.AutoDisposeMode imageType)
	{
		// Uses the previous bitmap's mode, so it must run before type is overwritten.
		if(type==PictureView.AutoDisposeMode.DOT_NET_IMAGE)
			image?.Dispose();
		type = imageType;
		image = bitmap;
		SetAspectRatio(bitmap!=null?((double)bitmap.Width/bitmap.Height):(double?)null);
		Invalidate();
	}

	public void affiche(Object picture, PictureView.AutoDisposeMode imageType)
	{
		SetBitmap((Bitmap)picture, imageType);
	}
}
