/*
 * Typed shortcut over BindableObject.GetValue that casts the stored value to T; a mismatched T
 * throws InvalidCastException.
 */
namespace RendaRen
{
    using Xamarin.Forms;

    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
