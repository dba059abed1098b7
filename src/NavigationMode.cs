/*
 * Menu navigation axis, vertical or horizontal; Vertical is the zero default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public enum NavigationMode
    {
        Vertical,
        Horizontal
    }
}
