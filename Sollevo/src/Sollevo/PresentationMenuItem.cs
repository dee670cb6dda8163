using System.Windows.Forms;

namespace Sollevo
{
    /// <summary>
    /// Menu item that also carries an integer in serverIndex.
    /// </summary>
    public class PresentationMenuItem : MenuItem
    {
        public int serverIndex;
        public PresentationMenuItem()
        {
        }
    }

}
