[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
public sealed class Resource {
	static Resource () {
		global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
	}

	public static void InitActionBarSize () {
		global::Xamarin.Forms.Platform.Android.Resource.Attribute.actionBarSize = 2130772064;
	}

	public sealed class Drawable {
		public const int flcd = 2130837577;
		public const int flche = 2130837578;
		public const int flcprd = 2130837579;
		public const int mecstockcellule = 2130837580;
		public const int reglages = 2130837581;
	}

	public sealed class ResourceIdGroup01 {
		
		static ResourceIdGroup01 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup02 {
		
		static ResourceIdGroup02 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup03 {
		
		static ResourceIdGroup03 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
	
	}
	
	public sealed class ResourceIdGroup04 {
		
		static ResourceIdGroup04 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup05 {
		
		static ResourceIdGroup05 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup06 {
		
		static ResourceIdGroup06 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup07 {
		
		static ResourceIdGroup07 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup08 {
		
		static ResourceIdGroup08 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup09 {
		
		static ResourceIdGroup09 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup10 {
		
		static ResourceIdGroup10 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}
	
	public sealed class ResourceIdGroup11 {
		
		static ResourceIdGroup11 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
	
	}
	
	public sealed class ResourceIdGroup12 {
		
		static ResourceIdGroup12 () {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
	}

	public sealed class StyleableIdArrays {
		
		public static int[] IdArray01 = new int[] {
			2130772073,
			2130772074,
			2130772075,
			2130772076,
			2130772077};
		public static int[] IdArray02 = new int[] {
			2130772013};
		public static int[] IdArray03 = new int[] {
			2130772014};
		public static int[] IdArray04 = new int[] {
			16843071,
			2130772039,
			2130772040,
			2130772033,
			2130772034,
			2130772035,
			2130772037,
			2130772038,
			2130772041,
			2130772042,
			2130772043};
		public static int[] IdArray05 = new int[] {
			2130772037,
			2130772040,
			2130772041,
			2130772042,
			2130772043};
		public static int[] IdArray06 = new int[] {
			2130772052,
			2130772053,
			2130772054,
			2130772055,
			2130772056,
			2130772057,
			2130772058,
			2130772059,
			2130772060,
			2130772061};
		public static int[] IdArray07 = new int[] {
			2130772098,
			2130772099,
			2130772100,
			2130772101,
			2130772102,
			2130772103,
			2130772104,
			2130772105,
			2130772106,
			2130772107,
			2130772108,
			2130772109,
			2130772110,
			2130772111,
			2130772112,
			2130772113,
			2130772114,
			2130772115,
			2130772116,
			2130772117,
			2130772118,
			2130772119,
			2130772120,
			2130772121,
			2130772122,
			2130772123,
			2130772124,
			2130772125,
			2130772126};
		public static int[] IdArray08 = new int[] {
			};
		public static int[] IdArray09 = new int[] {
			2130772130,
			2130772131};
		public static int[] IdArray10 = new int[] {
			2130772070,
			2130772071};
		public static int[] IdArray11 = new int[] {
			2130772134,
			2130772135,
			2130772136,
			2130772137,
			2130772138};
		public static int[] IdArray12 = new int[] {
			2130772139,
			2130772140,
			2130772141,
			2130772142};
		public static int[] IdArray13 = new int[] {
			2130772143,
			2130772144,
			2130772145,
			2130772146,
			2130772147,
			2130772148,
			2130772149,
			2130772150,
			2130772151,
			2130772152,
			2130772153,
			2130772154,
			2130772155,
			2130772156,
			2130772157,
			2130772158,
			2130772159,
			2130772160,
			2130772161,
			2130772162,
			2130772163,
			2130772164,
			2130772165,
			2130772166,
			2130772167,
			2130772168,
			2130772169,
			2130772170,
			2130772171,
			2130772172,
			2130772173,
			2130772174,
			2130772175,
			2130772176};
		public static int[] IdArray14 = new int[] {
			2130772181,
			2130772182,
			2130772183,
			2130772184};
		public static int[] IdArray15 = new int[] {
			2130772185};
		public static int[] IdArray16 = new int[] {
			2130772186,
			2130772187,
			2130772188,
			2130772189,
			2130772190,
			2130772191,
			2130772192,
			2130772193,
			2130772194,
			2130772195};
		public static int[] IdArray17 = new int[] {
			2130772199,
			2130772200,
			2130772201,
			2130772202,
			2130772203,
			2130772204};
		public static int[] IdArray18 = new int[] {
			2130772208,
			2130772209,
			2130772210,
			2130772211};
		public static int[] IdArray19 = new int[] {
			2130772212,
			2130772213,
			2130772214,
			2130772215,
			2130772216};
		public static int[] IdArray20 = new int[] {
			16842994,
			2130772319,
			2130772320,
			2130772321,
			2130772322,
			2130772323,
			2130772324,
			2130772325,
			2130772326,
			2130772327,
			2130772328,
			2130772329,
			2130772330,
			2130772331,
			2130772332,
			2130772333};
		public static int[] IdArray21 = new int[] {
			16842751,
			2130772334,
			2130772335,
			2130772336,
			2130772337,
			2130772338,
			2130772339,
			2130772340,
			2130772341,
			2130772342,
			2130772343,
			2130772344};
		public static int[] IdArray22 = new int[] {
			2130772355,
			2130772356,
			2130772357,
			2130772358,
			2130772359,
			2130772360,
			2130772361,
			2130772362,
			2130772363};
		public static int[] IdArray23 = new int[] {
			2130772364,
			2130772365,
			2130772366,
			2130772367,
			2130772368,
			2130772369,
			2130772370};
		public static int[] IdArray24 = new int[] {
			2130772371,
			2130772372};
		public static int[] IdArray25 = new int[] {
			2130772373,
			2130772374,
			2130772375};
		public static int[] IdArray26 = new int[] {
			2130772376,
			2130772377,
			2130772378,
			2130772379};
		public static int[] IdArray27 = new int[] {
			2130772380,
			2130772381,
			2130772382,
			2130772383};
		public static int[] IdArray28 = new int[] {
			2130772384,
			2130772385,
			2130772386,
			2130772387,
			2130772388,
			2130772389,
			2130772390,
			2130772391};
		public static int[] IdArray29 = new int[] {
			2130772392,
			2130772393,
			2130772394,
			2130772395,
			2130772396,
			2130772397,
			2130772398,
			2130772399,
			2130772400,
			2130772401,
			2130772402,
			2130772403,
			2130772404,
			2130772405,
			2130772406,
			2130772407,
			2130772408,
			2130772409,
			2130772410,
			2130772411,
			2130772412,
			2130772413,
			2130772414,
			2130772415,
			2130772416};
		public static int[] IdArray30 = new int[] {
			2130772419,
			2130772420,
			2130772421,
			2130772422,
			2130772423,
			2130772424,
			2130772425,
			2130772426};
		public static int[] IdArray31 = new int[] {
			2130772428,
			2130772429,
			2130772430,
			2130772431,
			2130772432,
			2130772433,
			2130772434,
			2130772435,
			2130772436};
		public static int[] IdArray32 = new int[] {
			16842994,
			2130772437,
			2130772438,
			2130772439,
			2130772440,
			2130772441,
			2130772442,
			2130772443,
			2130772444,
			2130772445,
			2130772446,
			2130772447,
			2130772448,
			2130772449,
			2130772450,
			2130772451,
			2130772452,
			2130772453,
			2130772454};
		public static int[] IdArray33 = new int[] {
			2130772455,
			2130772456,
			2130772457,
			2130772458,
			2130772459,
			2130772460,
			2130772461,
			2130772462,
			2130772463,
			2130772464};
		public static int[] IdArray34 = new int[] {
			16843029,
			16843039,
			2130772465,
			2130772466,
			2130772467,
			2130772468,
			2130772469,
			2130772470,
			2130772471,
			2130772472,
			2130772473,
			2130772474};
		public static int[] IdArray35 = new int[] {
			2130772475,
			2130772476,
			2130772477,
			2130772478,
			2130772479,
			2130772480,
			2130772481,
			2130772482,
			2130772483,
			2130772484,
			2130772485,
			2130772486,
			2130772487,
			2130772488,
			2130772489,
			2130772490,
			2130772491,
			2130772492,
			2130772493,
			2130772494,
			2130772495,
			2130772496,
			2130772497,
			2130772498,
			2130772499,
			2130772500,
			2130772501,
			2130772502,
			2130772503,
			2130772504,
			2130772505,
			2130772506,
			2130772507,
			2130772508,
			2130772509,
			2130772510,
			2130772511,
			2130772512,
			2130772513,
			2130772514,
			2130772515,
			2130772516,
			2130772517,
			2130772518,
			2130772519,
			2130772520,
			2130772521,
			2130772522,
			2130772523,
			2130772524,
			2130772525,
			2130772526,
			2130772527,
			2130772528,
			2130772529,
			2130772530,
			2130772531,
			2130772532,
			2130772533,
			2130772534,
			2130772535,
			2130772536,
			2130772537,
			2130772538,
			2130772539,
			2130772540,
			2130772541,
			2130772542,
			2130772543,
			2130772544,
			2130772545,
			2130772546,
			2130772547,
			2130772548,
			2130772549,
			2130772550,
			2130772551,
			2130772552,
			2130772553,
			2130772554,
			2130772555,
			2130772556,
			2130772557,
			2130772558,
			2130772559,
			2130772560,
			2130772561,
			2130772562,
			2130772563,
			2130772564,
			2130772565,
			2130772566,
			2130772567,
			2130772568,
			2130772569};
		public static int[] IdArray36 = new int[] {
			2130772570,
			2130772571,
			2130772572,
			2130772573,
			2130772574,
			2130772575,
			2130772576};
		public static int[] IdArray37 = new int[] {
			2130772577,
			2130772578,
			2130772579,
			2130772580,
			2130772581,
			2130772582,
			2130772583,
			2130772584,
			2130772585,
			2130772586,
			2130772587,
			2130772588,
			2130772589,
			2130772590,
			2130772591,
			2130772592,
			2130772593,
			2130772594,
			2130772595,
			2130772596,
			2130772597,
			2130772598,
			2130772599,
			2130772600,
			2130772601,
			2130772602,
			2130772603,
			2130772604,
			2130772605,
			2130772606,
			2130772607,
			2130772608,
			2130772609,
			2130772610,
			2130772611,
			2130772612,
			2130772613,
			2130772614,
			2130772615,
			2130772616,
			2130772617,
			2130772618,
			2130772619,
			2130772620,
			2130772621,
			2130772622,
			2130772623,
			2130772624,
			2130772625,
			2130772626,
			2130772627,
			2130772628,
			2130772629,
			2130772630,
			2130772631,
			2130772632,
			2130772633,
			2130772634,
			2130772635,
			2130772636,
			2130772637,
			2130772638,
			2130772639,
			2130772640,
			2130772641,
			2130772642,
			2130772643,
			2130772644,
			2130772645,
			2130772646,
			2130772647,
			2130772648,
			2130772649,
			2130772650};
		public static int[] IdArray38 = new int[] {
			2130772661,
			2130772662,
			2130772663,
			2130772664,
			2130772665,
			2130772666,
			2130772667,
			2130772668,
			2130772669,
			2130772670};
		public static int[] IdArray39 = new int[] {
			2130772671,
			2130772672,
			2130772673,
			2130772674,
			2130772675,
			2130772676,
			2130772677,
			2130772678,
			2130772679,
			2130772680,
			2130772681,
			2130772682,
			2130772683,
			2130772684,
			2130772685,
			2130772686,
			2130772687,
			2130772688,
			2130772689,
			2130772690,
			2130772691,
			2130772692,
			2130772693,
			2130772694,
			2130772695,
			2130772696,
			2130772697,
			2130772698,
			2130772699,
			2130772700,
			2130772701,
			2130772702,
			2130772703,
			2130772704,
			2130772705,
			2130772706,
			2130772707,
			2130772708,
			2130772709,
			2130772710,
			2130772711,
			2130772712,
			2130772713,
			2130772714,
			2130772715,
			2130772716,
			2130772717,
			2130772718,
			2130772719,
			2130772720,
			2130772721,
			2130772722,
			2130772723,
			2130772724,
			2130772725,
			2130772726,
			2130772727,
			2130772728,
			2130772729,
			2130772730,
			2130772731,
			2130772732,
			2130772733,
			2130772734,
			2130772735,
			2130772736,
			2130772737,
			2130772738,
			2130772739,
			2130772740};
		public static int[] IdArray40 = new int[] {
			2130772743,
			2130772744,
			2130772745,
			2130772746,
			2130772747,
			2130772748,
			2130772749,
			2130772750,
			2130772751,
			2130772752,
			2130772753,
			2130772754,
			2130772755,
			2130772756,
			2130772757,
			2130772758,
			2130772759,
			2130772760,
			2130772761,
			2130772762,
			2130772763,
			2130772764,
			2130772765,
			2130772766,
			2130772767,
			2130772768,
			2130772769,
			2130772770,
			2130772771,
			2130772772,
			2130772773,
			2130772774,
			2130772775,
			2130772776,
			2130772777,
			2130772778,
			2130772779,
			2130772780,
			2130772781,
			2130772782,
			2130772783,
			2130772784,
			2130772785,
			2130772786,
			2130772787,
			2130772788,
			2130772789,
			2130772790,
			2130772791,
			2130772792,
			2130772793,
			2130772794,
			2130772795,
			2130772796,
			2130772797,
			2130772798,
			2130772799,
			2130772800,
			2130772801,
			2130772802,
			2130772803,
			2130772804,
			2130772805,
			2130772806,
			2130772807,
			2130772808};
		public static int[] IdArray41 = new int[] {
			2130772811,
			2130772812,
			2130772813,
			2130772814,
			2130772815,
			2130772816,
			2130772817,
			2130772818,
			2130772819,
			2130772820,
			2130772821,
			2130772822,
			2130772823,
			2130772824,
			2130772825,
			2130772826,
			2130772827,
			2130772828,
			2130772829,
			2130772830,
			2130772831,
			2130772832,
			2130772833,
			2130772834,
			2130772835,
			2130772836,
			2130772837,
			2130772838,
			2130772839,
			2130772840,
			2130772841,
			2130772842,
			2130772843,
			2130772844,
			2130772845,
			2130772846,
			2130772847,
			2130772848,
			2130772849,
			2130772850};
		public static int[] IdArray42 = new int[] {
			2130772876};
		public static int[] IdArray43 = new int[] {
			16843029,
			16843039,
			2130772877,
			2130772878};
		public static int[] IdArray44 = new int[] {
			2130772879,
			2130772880,
			2130772881,
			2130772882,
			2130772883,
			2130772884,
			2130772885,
			2130772886,
			2130772887,
			2130772888,
			2130772889};
		public static int[] IdArray45 = new int[] {
			2130772890,
			2130772891,
			2130772892};
		public static int[] IdArray46 = new int[] {
			2130772893,
			2130772894,
			2130772895,
			2130772896};
		public static int[] IdArray47 = new int[] {
			2130772897,
			2130772898,
			2130772899,
			2130772900,
			2130772901};
		public static int[] IdArray48 = new int[] {
			2130772902,
			2130772903,
			2130772904,
			2130772905,
			2130772906,
			2130772907,
			2130772908,
			2130772909,
			2130772910,
			2130772911,
			2130772912,
			2130772913,
			2130772914,
			2130772915,
			2130772916,
			2130772917,
			2130772918,
			2130772919,
			2130772920,
			2130772921,
			2130772922,
			2130772923,
			2130772924,
			2130772925,
			2130772926,
			2130772927};
		public static int[] IdArray49 = new int[] {
			2130772932,
			2130772933,
			2130772934,
			2130772935,
			2130772936,
			2130772937,
			2130772938,
			2130772939,
			2130772940,
			2130772941,
			2130772942,
			2130772943,
			2130772944,
			2130772945,
			2130772946,
			2130772947,
			2130772948,
			2130772949,
			2130772950,
			2130772951,
			2130772952,
			2130772953,
			2130772954,
			2130772955,
			2130772956,
			2130772957,
			2130772958,
			2130772959,
			2130772960,
			2130772961,
			2130772962,
			2130772963,
			2130772964};
	}
}

public static class ListCopyExtensions {
	public static CharLookup<T> CloneAll<T>(CharLookup<T> source)
			where T : ICopyable<T> {
		var copy = new CharLookup<T> ();
		foreach (var item in source) {
			copy.Add (item.Duplicate (null));
		}
		return copy;
	}
}

public sealed class PictureViewRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<net.obrenor.Gui.PictureView, NativePictureView> { 
	private NativePictureView nativeView;
	protected override void OnElementChanged (Xamarin.Forms.Platform.Android.ElementChangedEventArgs<net.obrenor.Gui.PictureView> e) {
		if (base.Control == null) {
			nativeView = new NativePictureView (base.Context);
			base.SetNativeControl (nativeView);
		}

		if (e.NewElement != null) {
			if (nativeView.cViewManagee_pv != null && nativeView.cViewManagee_pv.GestureRecognizers.Count > 0)
				nativeView.cViewManagee_pv.GestureRecognizers.Clear ();
			
			nativeView.cViewManagee_pv = e.NewElement;
			e.NewElement.cControleNatif = nativeView;

			var gestures = e.NewElement.GestureRecognizers;
			if (gestures.Count > 0)
				gestures.Clear ();
			gestures.Add (new Xamarin.Forms.TapGestureRecognizer {
				Command = new TapCommand{view=e.NewElement}
			});
		}

	}

	private sealed class TapCommand: System.Windows.Input.ICommand {
		public net.obrenor.Gui.PictureView view;

		public bool CanExecute (object parameter) { return true; }
		public void Execute (object parameter) { view.InvokeTap (); }

		public event System.EventHandler CanExecuteChanged;
	}
}
