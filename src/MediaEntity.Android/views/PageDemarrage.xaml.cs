using System;
using System.Threading.Tasks;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.MediaEntity
{
  public class PageDemarrage : ContentView, IPageLifecycle, IDisposable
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
      var image = BitmapLoader.LoadBitmapFromAssets(App
        .csInstanceUnique_a.cAjouteTabTelA_ts(StringTable.Get(-1799258880)));
      splashPicture.affiche(image, PictureView.Mode.adapt);

      new Func<Task>(StartAsync)();

      return TaskCache.CompletedTrue;
    }

    public Task onKillAbortedAsync()
    {
      return TaskCache.CompletedTrue;
    }

    public Task onKillPendingAsync()
    {
      return TaskCache.CompletedTrue;
    }

    async Task StartAsync()
    {
      await Task.WhenAll(
        Task.Delay(1930),
        new Func<Task>(async () =>
        {
          await App.csInstanceUnique_a.lectureData.LoadAsync();
          await App.csInstanceUnique_a.initRepriseLectureAsync();
          await App.csInstanceUnique_a.lectureData.FinishLoadingAsync();
        })());
      PageNavigator.GetInstance().NavigateTo(this, new PageAcceuil());
    }

    void InitializeComponent()
    {
      Extensions.LoadFromXaml(this, typeof(PageDemarrage));
      splashPicture = this.FindByName<PictureView>(StringTable.Get(-1799258836));
    }
  }
}
