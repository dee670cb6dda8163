using System.Windows.Forms;

namespace Sollevo
{
    /// <summary>
    /// Menu item that also carries an integer in severIndex.
    /// </summary>
    public class PresentationMenuItem : MenuItem
    {
        public int severIndex;
        public PresentationMenuItem()
        {
        }
    }

}
