namespace MelriRia
{
    public class LobbyChapterDownloadProgressBar : LegendSlotsLobbyStageDownloadProgress
    {
    }
}
