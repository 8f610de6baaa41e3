/*
 * Plain mutable holder for an annotation's start and end points plus a width and height, with no
 * logic tying the four values together.
 */
using System.Windows;

namespace lantevan.sdk.models
{
    public class AnnotScreenData 
    {
        private Point _start;
        private Point _end;
        private double _width;
        private double _height;
        
        /// <summary>
        /// Point is a struct, so this getter hands back a copy; to move the start, assign a whole
        /// new Point rather than editing the returned one.
        /// </summary>
        public Point Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public Point End
        {
            get { return _end; }
            set { _end = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }

}
