/*
 * Shared colour value for pages: a white background.
 */
using Xamarin.Forms;

namespace GALRERIO.Models
{
    public static class Constants
    {
        public static Color Backgroundcolor = Color.White;
    }
}
