using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.MediaEntity {
#pragma warning disable XAOB0200
	public partial class PageAchat : ContentView, ILifecycleHooks, IDisposable {
#pragma warning restore XAOB0200

		/// <summary>
		/// Must be set before ChargeInfosAsync, which builds the single-episode offer path from it.
		/// </summary>
		public int	cEpisodeNo_s32;
		string		cheminOffre_s;
		
		public Func<Task>	cUnEpisode_f { get; private set; }
		public Func<Task>	cTousEpisodes_f { get; private set; }

		public PageAchat() {
			cUnEpisode_f = AcheteEpisodeAsync;
			cTousEpisodes_f = AcheteTousEpisodesAsync;
#pragma warning disable CS0618 // Le type ou le membre est obsolète
			InitializeComponent();
#pragma warning restore CS0618 // Le type ou le membre est obsolète
			// Tapping the illustration returns to the home page.
			_pictureImage.cOnTapped_a = SurIllustrationTouchee;
		}
		public Task onInitAsync() {

			// Chargement de l'illustration projetée.
			_pictureImage.affiche(Android.Graphics.BitmapFactory.DecodeResource(MainActivity2.Current().Resources, Resource.Drawable.mecstockcellule), PictureView.AutoDisposeMode.DOT_NET_IMAGE);
			return TaskExtensions.CompletedTrue;
		}
		
		public async Task ChargeInfosAsync() {

			string	Titre_s;
			string	Devise_s;
			// Only the exact value "EN" gets English text and US dollars. Any other language gets
			// French text and FCFA.
			if (App.csInstanceUnique_a.cLangue_s == "EN") {
				Titre_s = "In this magazine:";
				Devise_s = "$US";
			} else {
				Titre_s = "Dans ce magazine:";
				Devise_s = "FCFA";
			}
			// Invariant digits keep the path independent of culture; episode 7 gives
			// "/api/achat/offre/7".
			cheminOffre_s = "/api/achat/offre/" + cEpisodeNo_s32.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			
			// Récupération des infos sur le prix.
			IEnumerator<RequestState> Etats_e = (await App.csInstanceUnique_a.navigationHub.RequeteAsync(new string[] { cheminOffre_s, "/api/achat/offre/tous-les-episodes" })).GetEnumerator();
			if (!Etats_e.MoveNext()) {
				throw new System.IO.IOException();
			}
			_labelUnEpisode.Text = " " + Titre_s + cEpisodeNo_s32.ToString("D") + " " + Etats_e.Current.GetToken() + " ";
			if (!Etats_e.MoveNext()) {
				throw new System.IO.IOException();
			}
			_labelTousEpisodes.Text = " " + Devise_s + " " + Etats_e.Current.GetToken() + " ";
		}
		void RetourAccueil(object Expediteur_s, EventArgs e) {
			PageNavigator.Current().aller(this, new PageAcceuil());
		}
		
		/// Appelée quand l'application passe en état "suspendu".
		/// La majorité de la sauvegarde des données utilisateur devrait se passer ici, attendu que.
		/// A l'issue de cet appel, l'application est susceptible de ne plus être en cours d'exécution (par exemple, Windows Phone
		/// ne fait que mettre en pause une application suspendue, alors qu'il peut déchargerl'application suspendue pour
		/// libérer de la mémoire au cas où).
		public Task onKillPendingAsync() { return TaskExtensions.CompletedTrue; }
		
		/// Appelée si une application suspendue était en attente d'activation et si cette activation a ensuite été
		/// annulée, laissant l'application dans l'état "Not Runing" (non démarrée).
		public Task onKillAbortedAsync() { return TaskExtensions.CompletedTrue; }
		
		// Adapté pour permettre qu'elle soit appelée par un .Dispose() manuel. 
		public void Dispose() { _pictureImage.Dispose(); }
		/// <summary>
		/// On success the page returns home. An IOException leads to OfflinePage, and any other
		/// exception propagates.
		/// </summary>
		async Task AcheteAsync(string Cle_s) {
			try {
				await App.csInstanceUnique_a.navigationHub.AcheteAsync(Cle_s);
				RetourAccueil(null, null);
			} catch (System.IO.IOException) {
				PageNavigator.Current().aller(this, new OfflinePage());
			}
		}
		/// <summary>
		/// cheminOffre_s stays null until ChargeInfosAsync has run.
		/// </summary>
		Task AcheteEpisodeAsync() { return AcheteAsync(cheminOffre_s); }
		Task AcheteTousEpisodesAsync() { return AcheteAsync("/api/achat/offre/tous-les-episodes"); }
		void SurIllustrationTouchee() { PageNavigator.Current().aller(this, new PageAcceuil()); }
	}
}
