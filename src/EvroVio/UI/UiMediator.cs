namespace EvroVio.UI
{
    /// <summary>
    /// The mediator of a panel: extra behaviour added beside a UiPanel on its GameObject.
    /// </summary>
    public class UiMediator : BaseBehaviour
    {
    }
}
