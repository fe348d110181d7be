using System.Collections.Generic;

/// <summary>
/// Game currencies and blueprints moved by one action, as reported to analytics.
/// </summary>
public class VirtualCurrency
{
    public int money;
    public int gold;
    public int scrap;
    public List<Blueprint> blueprints;

    public VirtualCurrency(int money, int gold, int scrap = 0, List<Blueprint> blueprints = null)
    {
        this.money = money;
        this.gold = gold;
        this.scrap = scrap;
        this.blueprints = blueprints;
    }
}
