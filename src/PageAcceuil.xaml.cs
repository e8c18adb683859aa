/*
 * Builds a home screen of tappable picture tiles and routes each tap to another page, to a case
 * page or to an external address. The constructor wires tap handlers, and onInitAsync later loads
 * the images through DisplayCasesAsync. DisplayCasesAsync can then scroll to the tile that matches
 * the current record's sequence number. The hasPremiere flag, read once from lectureData in the
 * constructor, decides both whether the premiere tile reacts to taps and which image it shows. The
 * sixteen webView tiles share one index scheme across the constructor, Dispose, DisplayCasesAsync
 * and ScrollToCurrentCaseAsync, so a change to the tiles must touch all four.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using net.obrenor.Gui;
namespace net.obrenor.MediaEntity {
	public partial class PageAcceuil : global::Xamarin.Forms.ContentView, ILifecycleHooks, IDisposable {

		/// <summary>
		/// Set only in the constructor, so a record added to lectureData later does not change the
		/// tap wiring or the premiere image until a new instance is built.
		/// </summary>
		bool hasPremiere;
	
		/// <summary>
		/// Callers must set this before onInitAsync runs; DisplayCasesAsync reads it once, after
		/// all images are loaded.
		/// </summary>
		public bool cScrollVersEpisode_b;

		public PageAcceuil () {
			InitializeComponent ();
			// True as soon as GetRecords returns at least one record; with zero records
			// premiereView gets no tap handler at all.
			hasPremiere = App.csInstanceUnique_a.lectureData.GetRecords ().Count > 0;

			if ( hasPremiere ) {
				premiereView.cOnTapped_f = OpenCaseAction ( PageCase.CaseKind.Premiere );
			}
			// cOnTapped_f receives an async Func<Task> from OpenCaseAction, while cOnTapped_a
			// below receives plain synchronous actions.
			progressionView.cOnTapped_f = OpenCaseAction ( PageCase.CaseKind.Courante );
			linkView.cOnTapped_a = ()=> Device.OpenUri ( new Uri ( "https://escapegame.example/" ) );
			noteView.cOnTapped_a = OpenNotePage;
			settingsView.cOnTapped_a = OpenSettings;
			// webViewN is bound to CaseKind webN; the same index N picks the image in
			// DisplayCasesAsync and the scroll target in ScrollToCurrentCaseAsync.
			webView0.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web0);
			webView1.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web1);
			webView2.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web2);
			webView3.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web3);
			webView4.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web4);
			webView5.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web5);
			webView6.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web6);
			webView7.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web7);
			webView8.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web8);
			webView9.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web9);
			webView10.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web10);
			webView11.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web11);
			webView12.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web12);
			webView13.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web13);
			webView14.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web14);
			webView15.cOnTapped_f =  OpenCaseAction (PageCase.CaseKind.web15);
			
		}

		/// <summary>
		/// Returns a closure that captures kind, so each tap builds a fresh PageCase rather than
		/// reusing one.
		/// </summary>
		Func<Task> OpenCaseAction (  PageCase.CaseKind kind) {
			return	async ()=> {
				PageCase p= new PageCase();
				p.caseKind = kind;
				
				// Navigation happens only when chargePremiereCaseAsync returns true; on false the
				// user stays on this page and the new PageCase is simply dropped.
				if ( await p.chargePremiereCaseAsync ( this ) ) 
					 PageNavigator.Current().aller( this, p );
					
			};
		}

		/// <summary>
		/// Disposes all twenty-one picture views: the sixteen web tiles plus the premiere,
		/// progression, link, note and settings tiles.
		/// </summary>
		public void Dispose(){
			
			webView0.Dispose( );
			webView1.Dispose( );
			webView2.Dispose( );
			webView3.Dispose( );
			webView4.Dispose( );
			webView5.Dispose( );
			webView6.Dispose( );
			webView7.Dispose( );
			webView8.Dispose( );
			webView9.Dispose( );
			webView10.Dispose( );
			webView11.Dispose( );
			webView12.Dispose( );
			webView13.Dispose( );
			webView14.Dispose( );
			webView15.Dispose( );
			premiereView.Dispose( );
			progressionView.Dispose( );
			linkView.Dispose( );
			noteView.Dispose( );
			settingsView.Dispose ();
		}

		/// <summary>
		/// Image loading is deferred to this hook rather than the constructor; DisplayCasesAsync is
		/// handed to SynchronizationContextExtensions.RunAsync along with the context current at
		/// the call.
		/// </summary>
		public async  Task  onInitAsync () { 
			await SynchronizationContextExtensions.RunAsync (System.Threading.SynchronizationContext.Current, DisplayCasesAsync);
		}
		
		async  Task DisplayCasesAsync () {
			
			// With records present, the image name goes through cAjouteLangueA_s; without records,
			// the fixed name "PremiereVisio" is used unchanged.
			premiereView.affiche ( AssetsUtility.LoadBitmapFromAssets (hasPremiere ? App.csInstanceUnique_a.cAjouteLangueA_s ("PremiereNonVisio") : "PremiereVisio"), net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			progressionView.affiche ( AssetsUtility.LoadBitmapFromAssets (App.csInstanceUnique_a.cAjouteLangueA_s ("ProchainLaunch")),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			linkView.affiche ( AssetsUtility.LoadBitmapFromAssets ("EscapeGameLink"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			noteView.affiche ( AssetsUtility.LoadBitmapFromAssets (App.csInstanceUnique_a.cAjouteLangueA_s ("EarlyAdopter")),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			// The settings tile is hidden here even though the constructor gave it a tap handler.
			settingsView.IsVisible = false;
			
			// Unlike the premiere, progression and note tiles, the web tile image names are fixed
			// and never passed through cAjouteLangueA_s.
			webView0.affiche ( AssetsUtility.LoadBitmapFromAssets ("EarlyAdopter"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView1.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityComics"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView2.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityFacebook"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView3.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityGooglePlus"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView4.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityInstagram"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView5.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityTumblr"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView6.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityTwitch"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView7.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityTwitter"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView8.affiche ( AssetsUtility.LoadBitmapFromAssets ("MediaEntityYouTube"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView9.affiche ( AssetsUtility.LoadBitmapFromAssets ("Cinobite"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView10.affiche ( AssetsUtility.LoadBitmapFromAssets ("CinobiteFilm"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView11.affiche ( AssetsUtility.LoadBitmapFromAssets ("MonstrueuxSiteRigolo"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView12.affiche ( AssetsUtility.LoadBitmapFromAssets ("MonstrueuxManager"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView13.affiche ( AssetsUtility.LoadBitmapFromAssets ("PermierLikeSite"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView14.affiche ( AssetsUtility.LoadBitmapFromAssets ("VideoChezClim"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			webView15.affiche ( AssetsUtility.LoadBitmapFromAssets ("TourPropriete"),net.obrenor.Gui.PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			// The link tile stays visible only while cLangue_s equals "fr"; onKillAbortedAsync
			// applies the same rule again.
			linkView.IsVisible = (App.csInstanceUnique_a.cLangue_s == "fr");
			if ( cScrollVersEpisode_b) {
				await SynchronizationContextExtensions.RunAsync (System.Threading.SynchronizationContext.Current, ScrollToCurrentCaseAsync);
			}
		}

		async  Task ScrollToCurrentCaseAsync () {
			// The sequence number maps to tile index minus one, so 3 scrolls to webView2 and 16 to
			// webView15; any value outside 1 to 16 leaves the scroll position unchanged.
			int ii = App.csInstanceUnique_a.lectureData.GetCurrent ().GetSequenceNumber ();
			switch( ii) {
				// Passing false as the last argument makes the jump immediate rather than
				// animated.
				case 1: await scrollView.ScrollToAsync (webView0,ScrollToPosition.MakeVisible,false); break;
				case 2: await scrollView.ScrollToAsync (webView1,ScrollToPosition.MakeVisible,false); break;
				case 3: await scrollView.ScrollToAsync (webView2,ScrollToPosition.MakeVisible,false); break;
				case 4: await scrollView.ScrollToAsync (webView3,ScrollToPosition.MakeVisible,false); break;
				case 5: await scrollView.ScrollToAsync (webView4,ScrollToPosition.MakeVisible,false); break;
				case 6: await scrollView.ScrollToAsync (webView5,ScrollToPosition.MakeVisible,false); break;
				case 7: await scrollView.ScrollToAsync (webView6,ScrollToPosition.MakeVisible,false); break;
				case 8: await scrollView.ScrollToAsync (webView7,ScrollToPosition.MakeVisible,false); break;
				case 9: await scrollView.ScrollToAsync (webView8,ScrollToPosition.MakeVisible,false); break;
				case 10: await scrollView.ScrollToAsync (webView9,ScrollToPosition.MakeVisible,false); break;
				case 11: await scrollView.ScrollToAsync (webView10,ScrollToPosition.MakeVisible,false); break;
				case 12: await scrollView.ScrollToAsync (webView11,ScrollToPosition.MakeVisible,false); break;
				case 13: await scrollView.ScrollToAsync (webView12,ScrollToPosition.MakeVisible,false); break;
				case 14: await scrollView.ScrollToAsync (webView13,ScrollToPosition.MakeVisible,false); break;
				case 15: await scrollView.ScrollToAsync (webView14,ScrollToPosition.MakeVisible,false); break;
				case 16: await scrollView.ScrollToAsync (webView15,ScrollToPosition.MakeVisible,false); break;
			}
		}
		
		/// <summary>
		/// Resolves at once with TaskExtensions.CompletedTrue and does no work first.
		/// </summary>
		public  Task  onKillPendingAsync () {
			return TaskExtensions.CompletedTrue;
		}
		
		public Task  onKillAbortedAsync () {
			
			// Recomputes linkView visibility from the current cLangue_s, so a language change made
			// meanwhile shows up once this hook runs.
			linkView.IsVisible = ( App.csInstanceUnique_a.cLangue_s == "fr");
			return TaskExtensions.CompletedTrue;
		}
		
		void OpenNotePage () {
			// The false passed to NotePageImage is forwarded as is, and this page is given as the
			// origin of the navigation.
			PageNavigator.Current().aller( this, new NotePageImage ( false ) );
		}

		void OpenSettings () {
			PageNavigator.Current().aller( this, new PageSettings () );
		}
	}

}
