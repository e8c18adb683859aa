/*
 * Xamarin.Forms page that shows supplied content and drives an hourglass overlay from an indicator
 * mode. The content setter puts the view into contentHost. The mode setter shows or hides the
 * overlay, starts or stops the activity indicator, and manages the cSablierFond_c colour. On the
 * first switch to GREYED_WITHOUT_BACKGROUND it saves the current colour and applies a dim black.
 * VISIBLE and GREYED put the saved colour back whenever one exists.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace net.obrenor.Rin {
    [XamlFilePath("MessagesPageSablier.xaml")]
    public partial class MessagesPageSablier : ContentPage, IMessagesPage {

        /// <summary>
        /// Null until the first switch to GREYED_WITHOUT_BACKGROUND and never cleared afterwards.
        /// Later switches into that mode therefore keep the first saved colour, even if
        /// cSablierFond_c was changed in between.
        /// </summary>
        private Color? savedBackground = null;

        public MessagesPageSablier() {
            InitializeComponent();
        }

        /// <summary>
        /// One-way bindable colour whose default, from the hex literal, has zero alpha, so it is
        /// fully transparent; its change callback does nothing.
        /// </summary>
        public static readonly BindableProperty cSablierFond_cProperty = BindableProperty.Create("cSablierFond_c", typeof(Color), typeof(MessagesPageSablier), Color.FromHex("#00000000"), BindingMode.OneWay, null, (bindable, oldValue, newValue) => {
        }, null, null, null);
        public Color cSablierFond_c {
            get { return (Color) GetValue(cSablierFond_cProperty); }
            set {
                if( value == cSablierFond_c ) return;
                SetValue(cSablierFond_cProperty, value);
            }
        }

        public View contenu_v { set { contentHost.Content = value; } }

        public PageNavigator.IndicatorMode apparence_u8 { set {
            // An enum value not matched by any case falls through the switch and leaves the
            // overlay, the indicator and the colour as they were.
            switch( value ) {
                // Cas du sablier visible. 
                case PageNavigator.IndicatorMode.VISIBLE: 
                    hourglassIndicator.IsRunning = true; hourglassOverlay.IsVisible = true;
                    // Puts back the colour saved by GREYED_WITHOUT_BACKGROUND; savedBackground
                    // stays set, so a later dim switch will not save again.
                    if( this.savedBackground.HasValue ) cSablierFond_c = savedBackground.Value;
                    break; 
                // Cas du sablier invisible. 
                case PageNavigator.IndicatorMode.GREYED: 
                    hourglassOverlay.IsVisible = false; hourglassIndicator.IsRunning = false;
                    if( this.savedBackground.HasValue ) cSablierFond_c = savedBackground.Value;
                    break; 
                case PageNavigator.IndicatorMode.GREYED_WITHOUT_BACKGROUND: 
                    hourglassOverlay.IsVisible = true; hourglassIndicator.IsRunning = false;
                    // The if guards only the save. The dim RGBA(0, 0, 0, 0.57) assignment after it
                    // runs on every switch into this mode, so the colour is saved before it is
                    // overwritten.
                    if( !this.savedBackground.HasValue ) savedBackground = cSablierFond_c; cSablierFond_c = Color.FromRgba(0, 0, 0, 0.57);
                    break;
            }
        } }

    }
}
