/// <summary>
/// To the stars (coins) shop, from the main menu, the character list (FromShop) or the boosters
/// shop (FromBoosters): under the shade every state above the play state is replaced by the shop,
/// which is told where it came from so its back button returns there.
/// </summary>
public class MainMenuToStarsShopTransitionState : DNGameState
{
    private bool fromShop;
    private bool fromBoosters;

    public void FromShop()
    {
        fromShop = true;
    }

    public void FromBoosters()
    {
        fromBoosters = true;
    }

    public override void Init()
    {
        PlayState.GetInstance().ScrollGameCameraUp();
        ShadeOutState.ShadeIn(this, () =>
        {
            while (DNStateManager.GetInstance().GetStatesCount() > 1)
            {
                DNStateManager.GetInstance().PopState();
            }
            CoinsShopState shop = DNStateManager.GetInstance().PushState(States.COINS_SHOP_STATE) as CoinsShopState;
            if (fromShop)
            {
                shop.FromShop();
            }
            if (fromBoosters)
            {
                shop.FromBoosters();
            }
        });
    }
}
