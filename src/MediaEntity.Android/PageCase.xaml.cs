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
using MediaEntity.Android;

namespace net.obrenor.MediaEntity
{
	public partial class PageCase : ContentView, IPageLifecycle, IDisposable
	{
		const int cTempsPlacementMs_i = 193 ;
		const double cTransparent_d = 0.57;
		bool _caseTransparente_b ;
		Action _cOnManuel_a ;
		public CaseHolder < IDisposable > _derniereCaseAffichee_cd ;
		internal CaseKind caseKind ;
		CancellationTokenSource _demandeArretAffichage_cd = new CancellationTokenSource() ;
		Action _cOnHome_a ;
		Func < Task > _cOnGauche_f ;
		Func < Task > _cOnDroite_f ;

		public PageCase ( )
		{
			InitializeComponent ( ) ;

			cOnManuel_a = ( ) => 
			                  {
								  if ( caseTransparente_b == true )
								  {
									  if ( App.csInstanceUnique_a.lectureData.episodeCourant_m ( ).acceptationManuelle_b ( ) == false )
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
			cOnGauche_f = async ( ) => 
			                       {
				                       if ( App.csInstanceUnique_a.lectureData.chargementCaseGauche_b ( ) == true )
				                       {
					                       try
					                       {
											   demandeArret_m ( ) ;
											   var ö = await App.csInstanceUnique_a.lectureData.chargeCaseCouranteAsync ( ) ;
						                       _pictureImage.affiche ( ö.Resource , PictureView.zModeAffichage_e.Ajuste ) ;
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
						                       var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.episodeCourant_m ( ).indiceEpisode_s32 ( ) } ;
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
			cOnDroite_f = async ( ) => 
			                        {
				                        if ( App.csInstanceUnique_a.lectureData.chargementCaseDroite_b ( ) == true )
				                        {
					                        demandeArret_m ( ) ;
					                        try
					                        {
						                        var ö = await App.csInstanceUnique_a.lectureData.chargeCaseCouranteAsync ( ) ;
						                        _pictureImage.affiche ( ö.Resource , PictureView.zModeAffichage_e.Ajuste ) ;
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
						                        var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.episodeCourant_m ( ).indiceEpisode_s32 ( ) } ;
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
											if ( App.csInstanceUnique_a.lectureData.afficheNote_b ( ) == true )
												PageNavigator.Current ( ).aller ( this , new NotePageImage ( true ) ) ;
											else
												PageNavigator.Current ( ).aller ( this , new PageAcceuil ( ) { cScrollVersEpisode_b = true } ) ;
				                        }
			                        } ;
		}
		
		private bool caseTransparente_b
		{
			get { return _caseTransparente_b ; }
			set 
			{
				if ( value == _caseTransparente_b )
					return ;
				_caseTransparente_b = value ;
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
		async private void attenteAffiche_m ( CancellationToken ùjeton_ct )
		{
			try
			{
				await Task.Delay ( TimeSpan.FromSeconds ( 20.0 ) , ùjeton_ct ) ;
				ùjeton_ct.ThrowIfCancellationRequested ( ) ;
				caseTransparente_b = true ;
			}
			catch ( OperationCanceledException )
			{
			}
		}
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
			await SynchronizationContextExtensions.InvokeAsync ( SynchronizationContext.Current , new Action ( afficheInit_m ) ) ;
		}
		async public Task < bool > chargePremiereCaseAsync ( View ùsource_v )
		{
			switch ( caseKind )
			{
				case CaseKind.Premiere :
					App.csInstanceUnique_a.lectureData.Wrapped = true ;
					App.csInstanceUnique_a.lectureData.positionne_m ( 0 ) ;
					break ;
				case CaseKind.Courante :
					break ;
				default :
					App.csInstanceUnique_a.lectureData.Wrapped = false ;
					App.csInstanceUnique_a.lectureData.positionne_m ( App.csInstanceUnique_a.lectureData.positionsReprise_m ( ) [ (sbyte) caseKind ] ) ;
					if ( App.csInstanceUnique_a.lectureData.episodeCourant_m ( ).avanceRequise_b ( ) == true )
						App.csInstanceUnique_a.lectureData.chargementCaseDroite_b ( ) ;
					break ;
			}
			try
			{
				_derniereCaseAffichee_cd?.Dispose ( ) ;
				_derniereCaseAffichee_cd = await App.csInstanceUnique_a.lectureData.chargeCaseCouranteAsync ( ) ;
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
				var pAchat = new net.obrenor.MediaEntity.PageAchat ( ) { cEpisodeNo_s32 = App.csInstanceUnique_a.lectureData.episodeCourant_m ( ).indiceEpisode_s32 ( ) } ;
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
		public void Dispose ( )
		{
			_pictureImage.Dispose ( ) ;
			_derniereCaseAffichee_cd?.Dispose ( ) ;
			_demandeArretAffichage_cd.Cancel ( ) ;
			_pictureImageCoinBasGauche.Dispose ( ) ;
			_pictureImageCoinBasVersHome.Dispose ( ) ;
			_pictureImageCoinBasDroite.Dispose ( ) ;
		}
		async public Task onKillPendingAsync ( )
		{
			_demandeArretAffichage_cd.Cancel ( ) ;
			try
			{
				await DependencyService.Get < IFileStorage > ( DependencyFetchTarget.NewInstance ).SaveStreamAsync ( new System.IO.MemoryStream ( App.csInstanceUnique_a.lectureData.serialise_m ( ) ) , App.csInstanceUnique_a.cRepriseLectureFichier_s ) ;
			}
			catch ( System.IO.IOException )
			{
			}
		}
		public Task onKillAbortedAsync ( )
		{
			caseTransparente_b = true ;
			return TaskCache.CompletedTask ;
		}
		private void afficheInit_m ( )
		{
			_pictureImageCoinBasGauche.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( ((Android.Content.Context) MainActivity2.Current ( )).Resources , Resource.Drawable.flcprd ) , PictureView.zModeAffichage_e.Centre ) ;
			_pictureImageCoinBasVersHome.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( ((Android.Content.Context) MainActivity2.Current ( )).Resources , Resource.Drawable.flche ) , PictureView.zModeAffichage_e.Centre ) ;
			_pictureImageCoinBasDroite.affiche ( Android.Graphics.BitmapFactory.DecodeResource ( ((Android.Content.Context) MainActivity2.Current ( )).Resources , Resource.Drawable.flcd ) , PictureView.zModeAffichage_e.Centre ) ;
			caseTransparente_b = true ;
			_pictureImage.affiche ( _derniereCaseAffichee_cd.Resource , PictureView.zModeAffichage_e.Ajuste ) ;
		}
	}
}
