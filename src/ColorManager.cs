/*
 * Holds five-shade colour sets in static fields. Initialize must run before any code reads them,
 * because the fields stay null until then; Game1.Initialize calls it during start-up.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public class ColorClass
    {
        public Color Main;
        public Color Bright;
        public Color Brighter;
        public Color Dark;
        public Color Darker;

        /// <summary>
        /// Arguments come in the order main, dark, darker, bright, brighter, which differs from the
        /// field order, so positional calls must follow this signature.
        /// </summary>
        public ColorClass(Color main, Color dark, Color darker, Color bright, Color brighter)
        {
            Main = main;
            Bright = bright;
            Brighter = brighter;
            Dark = dark;
            Darker = darker;
        }
    }


    /// <summary>
    /// Shared colour sets that any code can read; for example, PleaseSignIn draws its text with
    /// PrimaryColor.Bright.
    /// </summary>
    public static class ColorManager
    {
        //Primary Color
        public static ColorClass PrimaryColor;

        //Secundary Colors
        public static ColorClass SecondaryColorA;
        public static ColorClass SecondaryColorB;

        public static void Initialize()
        {
            // Each channel is parsed from a decimal string with byte.Parse, so a literal outside 0
            // to 255 would throw at start-up instead of wrapping.
            PrimaryColor = new ColorClass(
                    new Color(byte.Parse("230"), byte.Parse("140"), byte.Parse("23")),
                    new Color(byte.Parse("154"), byte.Parse("113"), byte.Parse("61")),
                    new Color(byte.Parse("123"), byte.Parse("72"), byte.Parse("4")),
                    new Color(byte.Parse("246"), byte.Parse("182"), byte.Parse("98")),
                    new Color(byte.Parse("246"), byte.Parse("207"), byte.Parse("156")));

            // Same argument order as PrimaryColor: main, dark, darker, bright, brighter.
            SecondaryColorA = new ColorClass(
                new Color(byte.Parse("30"), byte.Parse("66"), byte.Parse("154")),
                new Color(byte.Parse("48"), byte.Parse("64"), byte.Parse("103")),
                new Color(byte.Parse("6"), byte.Parse("28"), byte.Parse("83")),
                new Color(byte.Parse("102"), byte.Parse("136"), byte.Parse("221")),
                new Color(byte.Parse("149"), byte.Parse("169"), byte.Parse("221")));

            SecondaryColorB = new ColorClass(
                new Color(byte.Parse("14"), byte.Parse("143"), byte.Parse("129")),
                new Color(byte.Parse("38"), byte.Parse("96"), byte.Parse("89")),
                new Color(byte.Parse("3"), byte.Parse("77"), byte.Parse("69")),
                new Color(byte.Parse("86"), byte.Parse("217"), byte.Parse("203")),
                new Color(byte.Parse("138"), byte.Parse("217"), byte.Parse("208")));
        }
    }
}
