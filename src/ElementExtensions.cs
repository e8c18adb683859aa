/*
 * Both methods walk up the Parent chain of a Xamarin.Forms element recursively, starting from its
 * parent, so the element itself is never matched.
 */
using Xamarin.Forms;

public static class ElementExtensions {
    public static T FindAncestor<T>(this Element element) where T : class {
        if (element.Parent == null)
            return (T)null;

        // The nearest match wins; for a Label inside a StackLayout, asking for Layout returns that
        // StackLayout.
        if (element.Parent as T != null)
            return (T)(object)element.Parent;

        return element.Parent.FindAncestor<T>();
    }

    public static bool HasAncestor(this Xamarin.Forms.Element element, object ancestor) {
        var parent = element.Parent;
        if (parent == null)
            return false;
        // Reference comparison, so no overloaded equality is used.
        if ((object)parent == ancestor)
            return true;
        return HasAncestor(parent, ancestor);
    }
}
