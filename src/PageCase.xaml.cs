/*
 * Shows one image from the reader's current position full-screen, with corner buttons to step
 * back, step forward or go home. A tap on the image toggles a dimmed state, in which the image is
 * faded and the bottom bar is shown. chargePremiereCaseAsync places the shared lectureData at a
 * starting index and opens the image, and onInitAsync must come after it because afficheInit_m
 * displays that opened resource. The step and tap handlers go through demandeArret_m, which makes
 * the image opaque and starts a 20-second timer that dims it again; they all share one
 * CancellationTokenSource. Load failures lead to the home, offline or purchase page, chosen by
 * exception type.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using net.obrenor.Gui;
using net.obrenor.MediaEntity;
using net.obrenor;
using System.Threading;

using Android.Graphics;
using Android.Content.Res;

namespace net.obrenor.MediaEntity
{
	public partial class PageCase : ContentView, ILifecycleHooks, IDisposable
	{
		/// <summary>
		/// Fade duration in milliseconds for the image when dimming or undimming; the bottom bar
		/// uses a separate 39 ms fade.
		/// </summary>
		const int cTempsPlacementMs_i = 193 ;
		/// <summary>
		/// Opacity the image fades to in the dimmed state, where the bottom bar is shown at full
		/// opacity.
		/// </summary>
		const double cTransparent_d = 0.57;
		bool _caseTransparente_b ;
		Action _cOnManuel_a ;
		/// <summary>
		/// Resource opened from lectureData that the main image currently shows; the view receives
		/// it with AutoDisposeMode.No, so this page disposes it when replacing it and in Dispose.
		/// </summary>
		public SharedResource < IDisposable > _derniereCaseAffichee_cd ;
		internal CaseKind caseKind ;
		/// <summary>
		/// Cancels the pending 20-second redim wait. It is created at construction so Cancel works
		/// before the first demandeArret_m, and demandeArret_m replaces it after each cancel
		/// because a cancelled source cannot be reused.
		/// </summary>
		CancellationTokenSource _demandeArretAffichage_cd = new CancellationTokenSource() ;
		Action _cOnHome_a ;
		Func < Task > _cOnGauche_f ;
		Func < Task > _cOnDroite_f ;

		public PageCase ( )
		{
			InitializeComponent ( ) ;

			// Tap on the image: if dimmed and the current item is not pinned, it undims and
			// restarts the timer; if dimmed and pinned, nothing changes; if opaque, it drops the
			// pending timer and dims at once.
			cOnManuel_a = ( ) => 
			                  {
								  if ( caseTransparente_b == true )
								  {
									  if ( App.csInstanceUnique_a.lectureData.GetCurrent ( ).IsPinned ( ) == false )
									  {
										  caseTransparente_b = false ;
										  demandeArret_m ( ) ;
									  }
								  }
								  else
								  {
									  _demandeArretAffichage_cd.Cancel ( ) ;
									  caseTransparente_b = true ;
								  }
							  } ;
			cOnHome_a = ( ) => 
			              {
                              PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) ) ;
			              } ;
			// Back button: SkipBack returning false means there is no earlier item, so the home
			// page opens scrolled to the episode; otherwise the previous item is opened and shown.
			cOnGauche_f = async ( ) => 
			                       {
				                       if ( App.csInstanceUnique_a.lectureData.SkipBack ( ) == true )
				                       {
					                       try
					                       {
											   demandeArret_m ( ) ;
											   var ö = await App.csInstanceUnique_a.lectureData.OpenAsync ( ) ;
						                       // The new resource is shown before the old one is
						                       // disposed, then becomes the owned one; if OpenAsync
						                       // throws, the old resource stays owned and shown.
						                       _pictureImage.affiche ( ö.Resource , PictureView.AutoDisposeMode.No ) ;
						                       _derniereCaseAffichee_cd.Dispose ( ) ;
						                       _derniereCaseAffichee_cd = ö ;
					                       }
					                       catch ( System.Security.Authentication.AuthenticationException )
					                       {
						                       PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) ) ;
					                       }
					                       catch ( System.IO.IOException )
					                       {
						                       PageNavigator.Current ( ).aller ( this , new OfflinePage ( ) ) ;
					                       }
					                       catch ( System.UnauthorizedAccessException )
					                       {
						                       // Access refused: the purchase page is built for the
						                       // current item's sequence number and is navigated to
						                       // only once its info loads; an auth or IO failure
						                       // during that load falls back to home or offline.
						                       var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.GetCurrent ( ).GetSequenceNumber ( ) } ;
						                       try
						                       {
												   await pAchat.ChargeInfosAsync ( ) ;
												   PageNavigator.Current ( ).aller ( this , pAchat ) ;
											   }
											   catch ( System.Security.Authentication.AuthenticationException )
					                           {
						                           PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) ) ;
					                           }
					                           catch ( System.IO.IOException )
					                           {
						                           PageNavigator.Current ( ).aller ( this , new OfflinePage ( ) ) ;
					                           }
						                       pAchat = null ;
					                       }
				                       }
				                       else
				                       {
											   PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) { cScrollVersEpisode_b = true } ) ;
				                       }
			                       } ;
			// Forward button: same steps as the back handler, except that demandeArret_m runs
			// before the try, and an unsuccessful SkipForward goes to the note page at the last
			// index, else to home scrolled to the episode.
			cOnDroite_f = async ( ) => 
			                        {
				                        if ( App.csInstanceUnique_a.lectureData.SkipForward ( ) == true )
				                        {
					                        demandeArret_m ( ) ;
					                        try
					                        {
						                        var ö = await App.csInstanceUnique_a.lectureData.OpenAsync ( ) ;
						                        _pictureImage.affiche ( ö.Resource , PictureView.AutoDisposeMode.No ) ;
						                        _derniereCaseAffichee_cd.Dispose ( ) ;
						                        _derniereCaseAffichee_cd = ö ;
					                        }
					                        catch ( System.Security.Authentication.AuthenticationException )
					                        {
						                        PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) ) ;
					                        }
					                        catch ( System.IO.IOException )
					                        {
						                        PageNavigator.Current ( ).aller ( this , new OfflinePage ( ) ) ;
					                        }
					                        catch ( System.UnauthorizedAccessException )
					                        {
						                        var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.GetCurrent ( ).GetSequenceNumber ( ) } ;
						                        try
						                        {
													await pAchat.ChargeInfosAsync ( ) ;
													PageNavigator.Current ( ).aller ( this , pAchat ) ;
												}
												catch ( System.Security.Authentication.AuthenticationException )
					                            {
						                            PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) ) ;
					                            }
					                            catch ( System.IO.IOException )
					                            {
						                            PageNavigator.Current ( ).aller ( this , new OfflinePage ( ) ) ;
					                            }
						                        pAchat = null ;
					                        }
				                        }
				                        else
				                        {
											if ( App.csInstanceUnique_a.lectureData.IsLastIndex ( ) == true )
												PageNavigator.Current ( ).aller ( this , new NotePageImage ( true ) ) ;
											else
												PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) { cScrollVersEpisode_b = true } ) ;
				                        }
			                        } ;
			// Corner views take async Func handlers for stepping and plain Action handlers for
			// home and for the tap on the main image.
			_pictureImageCoinBasGauche.cOnTapped_f = cOnGauche_f ;
			_pictureImageCoinBasVersHome.cOnTapped_a = cOnHome_a ;
			_pictureImageCoinBasDroite.cOnTapped_f = cOnDroite_f ;
			_pictureImage.cOnTapped_a = cOnManuel_a ;
		}
		// web0 .. web15 : indices des débuts d'épisode 1 à 16.
		internal enum CaseKind : sbyte { web0 , web1 , web2 , web3 , web4 , web5 , web6 , web7 , web8 , web9 , web10 , web11 , web12 , web13 , web14 , web15 , Premiere , Courante }
		
		private bool caseTransparente_b
		{
			get { return _caseTransparente_b ; }
			set 
			{
				// Setting the same value returns early, so a repeated set does not restart the
				// fades.
				if ( value == _caseTransparente_b )
					return ;
				_caseTransparente_b = value ;
				// Running fades are cancelled first so that a new fade does not compete with one
				// still in progress on the same view.
				ViewExtensions.CancelAnimations ( _pictureImage ) ;
				ViewExtensions.CancelAnimations ( _barreBasScroll ) ;
				if ( value == true )
				{
				_pictureImage.FadeTo ( cTransparent_d , cTempsPlacementMs_i , Easing.Linear ) ;
				_barreBasScroll.FadeTo ( 1.0 , 39 , Easing.Linear ) ;
				}
				else
				{
				_pictureImage.FadeTo ( 1.0 , cTempsPlacementMs_i , Easing.Linear ) ;
				_barreBasScroll.FadeTo ( 0.0 , 39 , Easing.Linear ) ;
				}
			}
		}
		/// <summary>
		/// Declared async void, so an exception would not return to a caller; only cancellation is
		/// expected here and it is swallowed.
		/// </summary>
		async private void attenteAffiche_m ( CancellationToken ùjeton_ct )
		{
			try
			{
				await Task.Delay ( TimeSpan.FromSeconds ( 20.0 ) , ùjeton_ct ) ;
				// Covers a cancel that arrives after the delay has already completed, so a
				// replaced timer does not dim the image.
				ùjeton_ct.ThrowIfCancellationRequested ( ) ;
				caseTransparente_b = true ;
			}
			catch ( OperationCanceledException )
			{
			}
		}
		/// <summary>
		/// The old token is cancelled before the new source replaces it, so at most one wait is
		/// pending, and the image stays opaque until the new wait ends 20 seconds later.
		/// </summary>
		private void demandeArret_m ( )
		{
			_demandeArretAffichage_cd.Cancel ( ) ;
			caseTransparente_b = false ;
			_demandeArretAffichage_cd = new CancellationTokenSource ( ) ;
			attenteAffiche_m ( _demandeArretAffichage_cd.Token ) ;
		}
		public Action cOnManuel_a
		{
			get { return _cOnManuel_a; }
			private set { _cOnManuel_a = value; }
		}
		async public System.Threading.Tasks.Task onInitAsync ( )
		{
			// afficheInit_m runs through the current synchronization context; it reads
			// _derniereCaseAffichee_cd without a null check, so chargePremiereCaseAsync must have
			// returned true first.
			await SynchronizationContextExtensions.InvokeAsync ( SynchronizationContext.Current , new Action ( afficheInit_m ) ) ;
		}
		/// <summary>
		/// Positions lectureData according to caseKind, then opens that item; returns true once it
		/// is loaded, or false after navigating from ùsource_v to another page.
		/// </summary>
		async public Task < bool > chargePremiereCaseAsync ( View ùsource_v )
		{
			switch ( caseKind )
			{
				case CaseKind.Premiere :
					App.csInstanceUnique_a.lectureData.Wrapped = true ;
					App.csInstanceUnique_a.lectureData.SetCurrentIndex ( 0 ) ;
					break ;
				case CaseKind.Courante :
					break ;
				default :
					App.csInstanceUnique_a.lectureData.Wrapped = false ;
					// The default branch covers only web0 to web15, whose sbyte values 0 to 15
					// index the group starts; for example web3 starts at GetGroupStarts()[3]. If
					// that item is published, the reader moves one step forward.
					App.csInstanceUnique_a.lectureData.SetCurrentIndex ( App.csInstanceUnique_a.lectureData.GetGroupStarts ( ) [ (sbyte) caseKind ] ) ;
					if ( App.csInstanceUnique_a.lectureData.GetCurrent ( ).IsPublished ( ) == true )
						App.csInstanceUnique_a.lectureData.SkipForward ( ) ;
					break ;
			}
			try
			{
				// The previous resource is null on first load, hence the null-conditional dispose.
				_derniereCaseAffichee_cd?.Dispose ( ) ;
				_derniereCaseAffichee_cd = await App.csInstanceUnique_a.lectureData.OpenAsync ( ) ;
				return true ;
			}
			catch ( System.Security.Authentication.AuthenticationException )
			{
				PageNavigator.Current ( ).aller ( ùsource_v , new PageAcceuil ( ) ) ;
			}
			catch ( System.IO.IOException )
			{
				PageNavigator.Current ( ).aller ( ùsource_v , new OfflinePage ( ) ) ;
			}
			catch ( System.UnauthorizedAccessException )
			{
				var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.GetCurrent ( ).GetSequenceNumber ( ) } ;
				try
				{
					await pAchat.ChargeInfosAsync ( ) ;
					PageNavigator.Current ( ).aller ( ùsource_v , pAchat ) ;
				}
				catch ( System.Security.Authentication.AuthenticationException )
				{
					PageNavigator.Current ( ).aller ( ùsource_v , new PageAcceuil ( ) ) ;
				}
				catch ( System.IO.IOException )
				{
					PageNavigator.Current ( ).aller ( ùsource_v , new OfflinePage ( ) ) ;
				}
				pAchat = null ;
			}
			return false ;
		}
		public Action cOnHome_a
		{
			get { return _cOnHome_a; }
			private set { _cOnHome_a = value; }
		}
		public Func < Task > cOnGauche_f
		{
			get { return _cOnGauche_f; }
			private set { _cOnGauche_f = value; }
		}
		public Func < Task > cOnDroite_f
		{
			get { return _cOnDroite_f; }
			private set { _cOnDroite_f = value; }
		}
		/// <summary>
		/// Cancelling the token ends any pending wait, so it does not change the opacity of views
		/// after they are disposed.
		/// </summary>
		public void Dispose ( )
		{
			_pictureImage.Dispose ( ) ;
			_derniereCaseAffichee_cd?.Dispose ( ) ;
			_demandeArretAffichage_cd.Cancel ( ) ;
			_pictureImageCoinBasGauche.Dispose ( ) ;
			_pictureImageCoinBasVersHome.Dispose ( ) ;
			_pictureImageCoinBasDroite.Dispose ( ) ;
		}
		/// <summary>
		/// Stops the redim timer and saves the reader state to the resume file; an IO failure is
		/// ignored, so shutdown goes on without a saved position.
		/// </summary>
		async public Task onKillPendingAsync ( )
		{
			_demandeArretAffichage_cd.Cancel ( ) ;
			try
			{
				await DependencyService.Get < IFileStorage > ( DependencyFetchTarget.NewInstance ).SaveStreamAsync ( new System.IO.MemoryStream ( App.csInstanceUnique_a.lectureData.GetState ( ) ) , App.csInstanceUnique_a.cRepriseLectureFichier_s ) ;
			}
			catch ( System.IO.IOException )
			{
			}
		}
		public Task onKillAbortedAsync ( )
		{
			// Restores the dimmed state, since the pending kill had cancelled the timer.
			caseTransparente_b = true ;
			return TaskExtensions.CompletedTrue ;
		}
		/// <summary>
		/// Loads the three corner icons from drawable resources, dims, then shows the loaded item
		/// with AutoDisposeMode.No so that ownership stays with _derniereCaseAffichee_cd.
		/// </summary>
		private void afficheInit_m ( )
		{
			_pictureImageCoinBasGauche.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( MainActivity2.Current ( ).Resources , Resource.Drawable.flcprd ) , PictureView.AutoDisposeMode.DOT_NET_IMAGE ) ;
			_pictureImageCoinBasVersHome.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( MainActivity2.Current ( ).Resources , Resource.Drawable.flche ) , PictureView.AutoDisposeMode.DOT_NET_IMAGE ) ;
			_pictureImageCoinBasDroite.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( MainActivity2.Current ( ).Resources , Resource.Drawable.flcd ) , PictureView.AutoDisposeMode.DOT_NET_IMAGE ) ;
			caseTransparente_b = true ;
			_pictureImage.affiche ( _derniereCaseAffichee_cd.Resource , PictureView.AutoDisposeMode.No ) ;
		}
	}
}
