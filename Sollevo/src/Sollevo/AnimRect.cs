/*
 * Two value types pair a rectangle with a slide number to go to: AnimRect also holds an image, and
 * Rect holds an integer orientation and exposes read-only properties.
 */
using System.Drawing;

namespace Sollevo
{
    struct AnimRect
    {
        internal int goToSlide;
        internal Rectangle rectangle;
        public Image image;

        public AnimRect(int goToSlide, Rectangle recta, Image img)
        {
            this.goToSlide = goToSlide;
            this.rectangle = recta;
            this.image = img;
        }
    }

    public struct Rect
    {
        /// <summary>
        /// The fields are internal, so code outside the assembly reads only GoToSlide and
        /// Rectangle, and orientation has no public accessor.
        /// </summary>
        internal int goToSlide;
        internal Rectangle rectangle;
        internal int orientation;
        public int GoToSlide { get { return goToSlide; } }
        public Rectangle Rectangle { get { return rectangle; } }

        public Rect(int goToSlide, Rectangle recta, int orientation)
        {
            this.goToSlide = goToSlide;
            this.rectangle = recta;
            this.orientation = orientation;
        }
    }
}
