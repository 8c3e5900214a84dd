/*
 * Counts how many candies of each ordered kind have been collected and compares that with how many
 * the level asks for. It reports a win once every order is met.
 * GameControllerScript.UpdateCandyOrder passes each collected kind to UpdateOrder on every
 * condition of this type. The two tooltips show the targets and the progress.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Victory condition based on collecting a number of each ordered kind of candy
/// </summary>
public class CandyOrderVictoryCondition : AbstractVictoryCondition
{
    /// <summary>
    /// One order: count is the target, and collected starts at 0. collected is never capped, so it
    /// can pass count.
    /// </summary>
    public class CandyOrderElement
    {
        /// <summary>
        /// The six colours, then the single specials, then pairs of specials. None is what
        /// GetOrderTypeForRegularCandy gives for anything that is not a colour, and an update of
        /// None only matches an order of type None.
        /// </summary>
        public enum CandyOrderType
        {
            None,
            Green,
            Red,
            Blue,
            Brown,
            Yellow,
            Magenta,
            Striped,
            Packed,
            MegaCandy,
            StripedAndPacked,
            MegaCandyAndPacked,
            MegaCandyAndStriped,
            PackedAndPacked,
            MegaCandyAndMegaCandy
        }

        public CandyOrderType type;
        public int count;
        public int collected;

        public CandyOrderElement(CandyOrderType type, int count)
        {
            this.type = type;
            this.count = count;
        }
    }

    /// <summary>
    /// The list passed in is kept as it is, not copied. Several orders may share a type.
    /// </summary>
    public List<CandyOrderElement> orders;

    public CandyOrderVictoryCondition(List<CandyOrderElement> orders)
        : base()
    {
        this.orders = orders;
    }

    /// <summary>
    /// The order kind of a candy's colour; None for what is not one of the six colours.
    /// </summary>
    public static CandyOrderElement.CandyOrderType GetOrderTypeForRegularCandy(PlaneScript.BrickTypeEnum type)
    {
        switch (type)
        {
            case PlaneScript.BrickTypeEnum.GreenBrick:
                return CandyOrderElement.CandyOrderType.Green;
            case PlaneScript.BrickTypeEnum.RedBrick:
                return CandyOrderElement.CandyOrderType.Red;
            case PlaneScript.BrickTypeEnum.BlueBrick:
                return CandyOrderElement.CandyOrderType.Blue;
            case PlaneScript.BrickTypeEnum.BrownBrick:
                return CandyOrderElement.CandyOrderType.Brown;
            case PlaneScript.BrickTypeEnum.YellowBrick:
                return CandyOrderElement.CandyOrderType.Yellow;
            case PlaneScript.BrickTypeEnum.MagentaBrick:
                return CandyOrderElement.CandyOrderType.Magenta;
            default:
                return CandyOrderElement.CandyOrderType.None;
        }
    }

    /// <summary>
    /// Adds count to every order of that type, so two orders of the same type both rise. A type
    /// with no order changes nothing.
    /// </summary>
    public void UpdateOrder(CandyOrderElement.CandyOrderType type, int count)
    {
        foreach (CandyOrderElement order in orders)
        {
            if (order.type == type)
            {
                order.collected += count;
            }
        }
    }

    /// <summary>
    /// Win once every order is collected
    /// </summary>
    protected override VictoryConditionManager.VictoryState GetVictoryCondition(GameControllerScript gameController)
    {
        // All is true on an empty list, so a condition with no orders wins at its first check. An
        // order counts as met once collected reaches or passes count.
        if (orders.All(order => order.collected >= order.count))
        {
            return VictoryConditionManager.VictoryState.Win;
        }
        return VictoryConditionManager.VictoryState.NotReached;
    }

    public override string GetVictoryConditionTooltip()
    {
        // Orders of 10 Red and 5 Striped give "Collect 10 Red, 5 Striped".
        return "Collect " + string.Join(", ", orders.Select(order => order.count + " " + order.type));
    }

    public override string GetLooseConditionTooltip()
    {
        // Example: 3 of 10 red collected gives "Red: 3/10".
        return string.Join("\n", orders.Select(order => order.type + ": " + System.Math.Min(order.collected, order.count) + "/" + order.count));
    }
}
