/*
 * Shows an asset image and navigates away on a tap or a pending kill. The constructor loads the
 * bitmap, onInitAsync hands it to the picture, and a tap goes to cVueSuivante_v, which subclasses
 * may override.
 */
using System;
using System.Threading.Tasks;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.MediaEntity
{
  public class PageImage : ContentView, ILifecycleHooks, IDisposable
  {
    private readonly IDisposable image;

    private PictureView picture;

    public PageImage(string ùImage_s)
    {
      InitializeComponent();
      // Loaded here but displayed only when onInitAsync runs.
      image = AssetsUtility.LoadBitmapFromAssets(ùImage_s);
      picture.cOnTapped_a = OnPictureTapped;
    }

    /// <summary>
    /// Returns a new view on each read; the base onKillPendingAsync ignores it and goes straight to
    /// PageAcceuil.
    /// </summary>
    public virtual View cVueSuivante_v => new PageAcceuil();

    public void Dispose()
    {
      picture.Dispose();
    }

    public virtual Task onInitAsync()
    {
      picture.affiche(image, PictureView.AutoDisposeMode.DOT_NET_IMAGE);
      return TaskExtensions.CompletedTrue;
    }

    public Task onKillAbortedAsync()
    {
      return TaskExtensions.CompletedTrue;
    }

    public virtual Task onKillPendingAsync()
    {
      PageNavigator.Current()
        .aller(this, new PageAcceuil());
      return TaskExtensions.CompletedTrue;
    }

    void InitializeComponent()
    {
      Extensions.LoadFromXaml(this, typeof(PageImage));
      picture = this.FindByName<PictureView>(StringTable.Get(-1799258808));
    }

    void OnPictureTapped()
    {
      PageNavigator.Current()
        .aller(this, cVueSuivante_v);
    }
  }
}
