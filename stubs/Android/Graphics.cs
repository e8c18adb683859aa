// Stand-in for Mono.Android's bitmaps, canvas and views (the device and Android are not rebuilt: a plain stand-in that lets the app run).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using StbImageSharp;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        byte[] pixels;
        internal Bitmap(ImageResult image, string source)
        {
            Width = image.Width; Height = image.Height; pixels = image.Data; Source = source;
        }
        public int Width { get; }
        public int Height { get; }
        public string Source { get; }
        public bool IsRecycled => pixels == null;
        public void Dispose() => pixels = null;
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            string source = "stream";
            if (stream is FileStream fs)
            {
                string assets = Path.GetFullPath(AssetManager.Folder) + Path.DirectorySeparatorChar;
                string path = Path.GetFullPath(fs.Name);
                if (path.StartsWith(assets, StringComparison.Ordinal))
                    source = "asset:" + path.Substring(assets.Length).Replace(Path.DirectorySeparatorChar, '/');
            }
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return Decode(bytes.ToArray(), source);
        }

        public static Bitmap DecodeResource(Resources res, int id)
        {
            string name = DrawableName(id);
            if (name == null) return null;
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", name + ".png");
            // Only a .png under Resources/drawable is read, and the res argument is ignored. The
            // bitmap keeps its file size, while Android also scales resource bitmaps to the screen
            // density.
            return File.Exists(path) ? Decode(File.ReadAllBytes(path), "drawable:" + name) : null;
        }

        static Bitmap Decode(byte[] bytes, string source)
        {
            try { return new Bitmap(ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha), source); }
            catch (Exception) { return null; }
        }

        static string DrawableName(int id)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types)
                {
                    if (type == null || type.Name != "Resource") continue;
                    var drawable = type.GetNestedType("Drawable", BindingFlags.Public | BindingFlags.NonPublic);
                    if (drawable == null) continue;
                    foreach (var field in drawable.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                        if (field.FieldType == typeof(int) && (int)field.GetValue(null) == id) return field.Name;
                }
            }
            return null;
        }
    }

    public class Canvas
    {
        internal readonly List<Bitmap> Drawn = new List<Bitmap>();
        /// <summary>
        /// Only records the bitmap. The src, dst and paint arguments are ignored and no pixels are
        /// drawn, unlike Android's Canvas.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
            if (bitmap.IsRecycled) throw new InvalidOperationException("Canvas: trying to use a recycled bitmap");
            Drawn.Add(bitmap);
        }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

    public class Paint
    {
        public Paint(PaintFlags flags) { Flags = flags; }
        public PaintFlags Flags { get; }
    }

    public class Rect
    {
        public int Left, Top, Right, Bottom;
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }
}

namespace Android.Views
{
    public class View : IDisposable
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public void Layout(int l, int t, int r, int b) { Width = r - l; Height = b - t; }
        public virtual void Draw(Android.Graphics.Canvas canvas) { }
        /// <summary>
        /// No redraw is scheduled in this stub, while Android calls Draw again later. Here drawing
        /// happens only when the phone describes its screen.
        /// </summary>
        public void Invalidate() { }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }
}
