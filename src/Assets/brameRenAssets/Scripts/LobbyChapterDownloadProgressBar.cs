namespace MelriRia
{
    public class LobbyChapterDownloadProgressBar : UnicornSlotsLobbyStageDownload
    {
    }
}
