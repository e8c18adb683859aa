/*
 * Shows a splash image, then loads playback data and moves to PageAcceuil. onInitAsync displays
 * the image and starts StartAsync without waiting for it. StartAsync waits for both a fixed delay
 * and the load steps before navigating.
 */
using System;
using System.Threading.Tasks;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.MediaEntity
{
  public class PageDemarrage : ContentView, ILifecycleHooks, IDisposable
  {
    private PictureView splashPicture;

    public PageDemarrage()
    {
      InitializeComponent();
    }

    public void Dispose()
    {
      splashPicture.Dispose();
    }

    public Task onInitAsync()
    {
      var image = AssetsUtility.LoadBitmapFromAssets(App
        .csInstanceUnique_a.cAjouteTabTelA_ts(StringTable.Get(-1799258880)));
      splashPicture.affiche(image, PictureView.AutoDisposeMode.DOT_NET_IMAGE);

      // Not awaited, so onInitAsync returns at once while loading continues behind the splash.
      new Func<Task>(StartAsync)();

      return TaskExtensions.CompletedTrue;
    }

    public Task onKillAbortedAsync()
    {
      return TaskExtensions.CompletedTrue;
    }

    public Task onKillPendingAsync()
    {
      return TaskExtensions.CompletedTrue;
    }

    async Task StartAsync()
    {
      try
      {
        // WhenAll keeps the splash visible for at least 1930 ms when loading is faster, and longer
        // when loading is slower.
        await Task.WhenAll(
          Task.Delay(1930),
          new Func<Task>(async () =>
          {
            // The three load steps run in sequence, each starting after the previous one finishes.
            await App.csInstanceUnique_a.lectureData.LoadRecordsAsync();
            await App.csInstanceUnique_a.initRepriseLectureAsync();
            await App.csInstanceUnique_a.lectureData.PrefetchCurrentAsync();
          })());
      }
      finally
      {
        // Placed in finally so navigation still happens if a load step throws.
        PageNavigator.Current().aller(this, new PageAcceuil());
      }
    }

    void InitializeComponent()
    {
      Extensions.LoadFromXaml(this, typeof(PageDemarrage));
      splashPicture = this.FindByName<PictureView>(StringTable.Get(-1799258836));
    }
  }
}
