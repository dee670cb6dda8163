/*
 * Contract shared by tab pages, so callers can push connection, presentation-list and playback
 * events to any tab and ask it to refresh its list.
 */
namespace Sollevo
{
	public interface ITabPage
	{
		void Disconnected(Connection msg);
		void Connected(Connection msg);
		void PresentationList(PresentationMsg msg);
		void PresentationReady(string presentation);
		void StopPresentation();
		void MissingFiles(string msg);
		int ServerID
		{
			get;
			set;
		}
		void RefreshPresentationList();
		string SelectedPresentation
		{
			get;
		}
	}
}
