/*
 * Shows a language-specific image from the app's assets and exposes two actions for the markup to
 * bind to. onInitAsync runs on the current synchronization context, builds the asset path, and
 * gives the decoded bitmap to pictureView; Dispose later releases pictureView. The right action
 * opens the store page, shows a locale-dependent toast, then navigates to PageAcceuil. The left
 * action only navigates there. Both kill hooks return an already completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.Widget;

using Xamarin.Forms;

namespace net.obrenor.MediaEntity {
    using net.obrenor.Gui;

    public partial class PageNote : ContentView, ILifecycleHooks, IDisposable {

        public Action cOnGauche_a {
            get; private set;
        }

        public Action cOnDroite_a
        {
            get;
            private set;
        }


        public PageNote() {
            
            // The delegates are assigned before InitializeComponent, so they already exist when
            // the markup is loaded.
            cOnGauche_a = new Action(cOnGauche_m);
            cOnDroite_a = new Action(cOnDroite_m);

            InitializeComponent();

        }
         
        public async Task onInitAsync() {

            await SynchronizationContextExtensions.InvokeAsync(SynchronizationContext.Current, () => {
                   

                // The path is built in two steps: a table-based path from the fixed key, then the
                // language-specific variant of that path.
                string                  lUrl = App.csInstanceUnique_a.cAjouteTabTelA_ts( StringTable.Get(-1799259539)   );
                string                  lUrlLangue = App.csInstanceUnique_a.cAjouteLangueA_s(lUrl);

                // The asset bitmap is displayed with the DOT_NET_IMAGE auto-dispose mode.
                pictureView.affiche(
                    AssetsUtility.LoadBitmapFromAssets(lUrlLangue),
                    PictureView.AutoDisposeMode.DOT_NET_IMAGE
                );

            });

        }

        public Task onKillPendingAsync() {

            return TaskExtensions.CompletedTrue;

        }

        public Task onKillAbortedAsync() {

            return TaskExtensions.CompletedTrue;
        }

        public void Dispose(){

            pictureView.Dispose();
        }

        #region handlers

        private void cOnDroite_m()
        {
            MediaApplication.sInstance_ts.Platform.OpenStorePage(null);

            string lMessage;
            // The user locale is compared with one fixed table string, and every other locale gets
            // the second message.
            if (MainActivity2.Current().GetUserLocale() == StringTable.Get(-1799261973))
            {
                lMessage = StringTable.Get(-1799259430);
            }
            else
            {
                lMessage = StringTable.Get(-1799259459);
            }

            Toast.MakeText(MainActivity2.Current(), lMessage, ToastLength.Long).Show();
            Toast.MakeText(MainActivity2.Current(), lMessage, ToastLength.Long).Show();

            // Navigation comes last, after the store page is opened and the toast is shown.
            PageNavigator.Current().aller(this, new PageAcceuil());
        }

        private void cOnGauche_m()
        {
            PageNavigator.Current().aller(this, new PageAcceuil());
        }

        #endregion


    }

}
