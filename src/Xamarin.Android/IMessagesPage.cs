using Xamarin.Forms;

public interface IMessagesPage
{
    View contenu_v { set; }
    NavigationService.IndicatorMode apparence_u8 { set; } }
