using Xamarin.Forms;

namespace GALRERIO.BottomBorderEntryEffect
{
    // Shared halves of the entry/picker bottom-border effects. Their platform halves (exported as
    // "GALRERIO.BottomBorderEntryEffect" and "GALRERIO.BottomBorderEntryEffectCol2") belong to the
    // Android head, which is not built here; without them the effects resolve to nothing.
    public class BottomBorderEntryEffect : RoutingEffect
    {
        public BottomBorderEntryEffect() : base("GALRERIO.BottomBorderEntryEffect") { }
    }

    public class BottomBorderEntryEffectCol2 : RoutingEffect
    {
        public BottomBorderEntryEffectCol2() : base("GALRERIO.BottomBorderEntryEffectCol2") { }
    }
}
