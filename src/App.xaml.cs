/*
 * The application subclass picks a tablet or phone file suffix from the display size when it is
 * constructed, and it keeps track of the current language. On start it builds the root page. On
 * resume it rebuilds the root page only if the language has changed. In both cases it then deletes
 * cached files whose name prefix is not the current language plus the cache version. Cleanup runs
 * asynchronously, and OnSleep cancels it through a shared token source. The app also loads saved
 * reading-resume bytes into a line cursor, using empty state when a read fails.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using net.obrenor.Rin;

namespace net.obrenor.MediaEntity
{
	public partial class App : MediaApplication
	{
		/// <summary>
		/// Part of the cache prefix, so raising it makes every existing cache file stale.
		/// </summary>
		public const uint			csVersionCases_ts = 3;
		private string				cPrefixeCache_s;
		private string				mLangue_s;
		private readonly string				cSuffixeTabTel_s;
		private CancellationTokenSource		cAnnulationNettoyage_ts;

		internal readonly LineCursor						lectureData = new LineCursor();
		internal readonly NavigationHub		navigationHub = new NavigationHub(NavigationHubMode.Default);


		public App(IUserSettings ùroot_r) : base(ùroot_r)
		{
			// A display norm above 6.93 selects the tablet suffix, and anything else selects the
			// phone suffix.
			if(ùroot_r.GetRealDisplayInformationDIP().Norm() > 6.93) cSuffixeTabTel_s = csConfig_ts.csSuffixeTablette_s;
			else cSuffixeTabTel_s = csConfig_ts.csSuffixeTelephone_s;

			InitializeComponent();
		}


		private string	cVersionCasesTexte_s()
		{
			return csVersionCases_ts.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
		}

		private bool				cMajLangue_b()
		{
			string						lLangue_s = csConfig_ts.csLangueLocale_s;

			// Any user locale other than the configured local language falls back to the default
			// language.
			if(Platform.GetUserLocale() != csConfig_ts.csLangueLocale_s) lLangue_s = csConfig_ts.csLangueParDefaut_s;
			if(this.cLangue_s != lLangue_s)
			{
				cLangue_s = lLangue_s;
				// For a language L and version 3 the prefix becomes L3.
				cPrefixeCache_s = lLangue_s + cVersionCasesTexte_s();
				return true;
			}
			return false;
		}


		public string				cRepriseLectureFichier_s
		{
			get
			{
				return Path.Combine(csInstanceUnique_a.Platform.GetFilesPath(), csConfig_ts.csFichierRepriseLecture_s);
			}
		}


		public static App				csInstanceUnique_a
		{
			get
			{
				return (App)sInstance_ts;
			}
		}


		public string				cLangue_s
		{
			get
			{
				return mLangue_s;
			}
			private set
			{
				mLangue_s = value;
			}
		}


		public string				cAjouteLangueA_s(string ùFichier_s)
		{
			return StringExtensions.AddFileNameSuffix(ùFichier_s, csConfig_ts.csSeparateurLangue_s + cLangue_s);
		}

		public string				cAjouteTabTelA_ts(string ùFichier_s)
		{
			return StringExtensions.AddFileNameSuffix(ùFichier_s, cSuffixeTabTel_s);
		}


		protected override void		OnStart()
		{
			// Runs before the cleanup so that the cache prefix is set before any file is compared.
			cMajLangue_b();
			base.OnStart();
			MessagesPageSablier lPage_r = new MessagesPageSablier{BackgroundColor = Color.Black, cSablierFond_c = Color.Transparent};
			MainPage = lPage_r;
			Lifecycle = new PageNavigator(lPage_r);
			Lifecycle.SetRootPage(new PageDemarrage());
			cNettoieCache();
		}

		protected override void		OnResume()
		{
			base.OnResume();
			if(cMajLangue_b()) Lifecycle.SetRootPage(new PageDemarrage());
			cNettoieCache();
		}

		private async void			cNettoieCache()
		{
			System.Threading.CancellationToken	lCancelToken_i;
			string[]							lTabFichiers_ts;
			char[]								lTabCharSeparateur_t;

			// Each call replaces the source, so OnSleep cancels only the most recent cleanup.
			lCancelToken_i = (cAnnulationNettoyage_ts = new CancellationTokenSource()).Token;
			lTabCharSeparateur_t = new char[]{'-'};
			try
			{
				foreach(var lFichier_s in (await StringExtensions.GetFilesAsync(Platform.GetInternalPath())))
				{
					if(lCancelToken_i.IsCancellationRequested) break;

					lTabFichiers_ts = StringExtensions.GetFileName(lFichier_s).Split(lTabCharSeparateur_t);
					// A file such as L3-x is kept, while L2-x or a name with no dash is deleted.
					if(lTabFichiers_ts.Length >= 2 && lTabFichiers_ts[0] == cPrefixeCache_s) continue;
					await StringExtensions.DeleteFileAsync(lFichier_s);
				}
			}
			catch(Exception)
			{}
		}

		protected override void		OnSleep()
		{
			cAnnulationNettoyage_ts.Cancel();
			base.OnSleep();
		}


		public async Task			initRepriseLectureAsync()
		{
			MemoryStream				lMemoire_s;

			lMemoire_s = new MemoryStream();
			try
			{
				await DependencyService.Get<IFileStorage>(DependencyFetchTarget.NewInstance).ReadStreamAsync(cRepriseLectureFichier_s, lMemoire_s);
				// The whole file is read into memory before the cursor parses its bytes.
				lectureData.LoadState(lMemoire_s.ToArray());
			}
			catch(IOException)
			{
				// A missing or unreadable file resets the cursor to empty state.
				lectureData.LoadState(new Byte[0]);
			}
		}
	}
}
