/*
 * Settings view that shows a help text chosen by the app language and a drawable image that
 * returns to PageAcceuil when tapped. It also exposes a restore-purchases action for binding. The
 * restore action awaits the navigation hub, then goes to PageAcceuil on success or on an
 * AuthenticationException, and to OfflinePage on an IOException. Any other exception reaches
 * whoever awaits the Func. Dispose releases pictureView.
 */
using System;
using System.IO;
using System.Security.Authentication;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace net.obrenor.MediaEntity {
	using net.obrenor.Gui;

	public partial class PageSettings : ContentView, ILifecycleHooks, IDisposable {

        public Func<Task>           cRestorePurchases_f { get; private set; }

        
        public PageSettings()
        {

            cRestorePurchases_f = new Func<Task>(cRestorePurchases_m);

            InitializeComponent();
            
            // The language comes from the app instance, so the label is set once at construction
            // and not refreshed later.
            string lLangue = App.csInstanceUnique_a.cLangue_s;
            if (lLangue == StringTable.Get(-1799261973))
            {
                labelAide.Text = StringTable.Get(-1799259637);
            }
            else
            {
                labelAide.Text = StringTable.Get(-1799259596);
            }

            // pictureView is the named element from the markup, so the tap handler can only be
            // wired after InitializeComponent.
            pictureView.cOnTapped_a = cGobackA_m;



        }

        public Task onInitAsync() {

            // The bundled drawable is decoded synchronously, so the returned task is already
            // complete.
            pictureView.affiche(
             global::Android.Graphics.BitmapFactory.DecodeResource(
                            MainActivity2.Current().Resources,
                            Resource.Drawable.reglages
                        ),
             PictureView.AutoDisposeMode.DOT_NET_IMAGE
            );

            return TaskExtensions.CompletedTrue;

        }

        public Task onKillPendingAsync() {
            
            return TaskExtensions.CompletedTrue;

        }

        public Task onKillAbortedAsync() {

            return TaskExtensions.CompletedTrue;
        }

        public void Dispose()
        {

            pictureView.Dispose();
        }

        #region handlers

        private void cGobackA_m()
        {
            PageNavigator.Current().aller(this, new PageAcceuil());

        }

        private async Task cRestorePurchases_m()
        {

            try
            {

                // Any exception of a type other than the two caught below is not handled here and
                // leaves the view where it is.
                await App.csInstanceUnique_a.navigationHub.RestorePurchasesAsync();
               
                PageNavigator.Current().aller(this, new PageAcceuil());
            }
            catch(AuthenticationException)
            {
                PageNavigator.Current().aller(this, new PageAcceuil());
            }
            catch (IOException)
            {
                PageNavigator.Current().aller(this, new OfflinePage());
            }

        }

        #endregion

    }

}
