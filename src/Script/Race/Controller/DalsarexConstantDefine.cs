namespace DalsarexConstantDefine
{
    // The race constants under the name AnimationEventReceiver uses (DalsarexConstantDefine.DalsarexConstant.X).
    public class DalsarexConstant : global::DalsarexConstant
    {
    }
}
