// The frame-rate display that Game creates with the managers; nothing shows or drives it.
namespace Game
{
    public class FpsHud
    {
    }
}
