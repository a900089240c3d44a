namespace MelriRia
{
    public class BrameRenLobbyPersistentData : UnicornSlotsLobbyPersistentData
    {
    }
}
