/*
 * Write-only contract through which a page receives its content view and its indicator mode.
 */
using Xamarin.Forms;

public interface IMessagesPage
{
    View contenu_v { set; }
    PageNavigator.IndicatorMode apparence_u8 { set; } }
