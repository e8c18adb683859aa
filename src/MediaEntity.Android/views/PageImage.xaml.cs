using System;
using System.Threading.Tasks;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.MediaEntity
{
  public class PageImage : ContentView, IPageLifecycle, IDisposable
  {
    private readonly IDisposable image;

    private PictureView picture;

    public PageImage(string ùImage_s)
    {
      InitializeComponent();
      image = BitmapLoader.LoadBitmapFromAssets(ùImage_s);
      picture.cOnTapped_a = OnPictureTapped;
    }

    public virtual View cVueSuivante_v => new PageAcceuil();

    public void Dispose()
    {
      picture.Dispose();
    }

    public virtual Task onInitAsync()
    {
      picture.affiche(image, PictureView.Mode.adapt);
      return TaskCache.CompletedTrue;
    }

    public Task onKillAbortedAsync()
    {
      return TaskCache.CompletedTrue;
    }

    public virtual Task onKillPendingAsync()
    {
      PageNavigator.GetInstance()
        .NavigateTo(this, new PageAcceuil());
      return TaskCache.CompletedTrue;
    }

    void InitializeComponent()
    {
      Extensions.LoadFromXaml(this, typeof(PageImage));
      picture = this.FindByName<PictureView>(StringTable.Get(-1799258808));
    }

    void OnPictureTapped()
    {
      PageNavigator.GetInstance()
        .NavigateTo(this, cVueSuivante_v);
    }
  }
}
