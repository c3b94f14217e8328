// Stands in for the NGUI inventory example's InvGameItem: one item made from a base item, with its quality and level.
public class InvGameItem
{
    public enum Quality { Poor, Common, Fine, Rare, Epic, _LastDoNotUse }

    public int id;
    public Quality quality = Quality.Common;
    public int itemLevel = 1;
    public InvBaseItem baseItem;

    public InvGameItem(int id, InvBaseItem bi) { this.id = id; baseItem = bi; }
}
