using System;
using System.Threading.Tasks;
using Xamarin.Forms;

// Shows one view at a time in the messages page; the view left behind is disposed.
public sealed class PageNavigator
{
    public enum IndicatorMode { VISIBLE, GREYED, GREYED_WITHOUT_BACKGROUND }

    private static PageNavigator current;
    private readonly IMessagesPage page;
    private View shown;
    private int running;

    public PageNavigator(IMessagesPage page)
    {
        this.page = page;
        current = this;
    }

    public static PageNavigator Current()
    {
        return current;
    }

    /// <summary>
    /// The new view is set before the old one is disposed, and its init is started without being
    /// awaited. Every view passed here must implement both IDisposable and ILifecycleHooks, or the
    /// casts throw.
    /// </summary>
    public void SetRootPage(View view)
    {
        View left = shown;
        shown = view;
        page.contenu_v = view;
        if (left != null)
            ((IDisposable)left).Dispose();
        ((ILifecycleHooks)view).onInitAsync();
    }

    // Goes from a view to another, if that view is still on screen.
    public void aller(View from, View to)
    {
        // Only the shown view, or a view inside it, can navigate. For example, a late callback
        // from a page the user already left is ignored.
        if (from == shown || from.HasAncestor(shown))
            SetRootPage(to);
    }

    public void Execute(View view, Action action)
    {
        action();
    }

    /// <summary>
    /// running counts overlapping actions. The indicator greys only when the last one ends, even if
    /// it threw.
    /// </summary>
    public async void Execute(View view, Func<Task> action)
    {
        running++;
        page.apparence_u8 = IndicatorMode.VISIBLE;
        try
        {
            await action();
        }
        finally
        {
            if (--running == 0)
                page.apparence_u8 = IndicatorMode.GREYED;
        }
    }

    public void Suspend()
    {
        ((ILifecycleHooks)shown).onKillPendingAsync();
    }

    public void Resume()
    {
        ((ILifecycleHooks)shown).onKillAbortedAsync();
    }
}
