namespace net.obrenor.MediaEntity
{
	public static class csConfig_ts
	{
		public const string			csSuffixeTablette_s = "-tab";
		public const string			csSuffixeTelephone_s = "-tel";
		public const string			csLangueLocale_s = "fr";
		public const string			csLangueParDefaut_s = "EN";
		public const string			csSeparateurLangue_s = "-";
		public const string			csFichierRepriseLecture_s = "reprise.bin";
	}
}
