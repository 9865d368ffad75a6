/*
 * Forwards each of the eight operations to the Variant that left.getVariant() returns, calling
 * that Variant's own method with right and result unchanged. This handler does no arithmetic
 * itself, and right is passed on without being unwrapped, so what happens depends on the Variant
 * that getVariant yields.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarReferences : VarBase
    {

		public override void add(Variant left, Variant right, Variant result){
			left.getVariant().add(right, result);
		}
		
		public override void and( Variant left,  Variant right,  Variant result){
			left.getVariant().and(right,result);
		}

		
		public override void divide( Variant left,  Variant right,  Variant result){
			left.getVariant().divide(right,result);
		}

		
		public override void mod( Variant left,  Variant right,  Variant result){
			left.getVariant().mod(right,result);
		}
		
		public override void multiply( Variant left,  Variant right,  Variant result){
			left.getVariant().multiply(right,result);
		}

		
		public override void or( Variant left,  Variant right,  Variant result){
			left.getVariant().or(right,result);
		}
		
		public override void subtract( Variant left,  Variant right,  Variant result){
			left.getVariant().subtract(right,result);
		}

		
		public override void xor( Variant left,  Variant right,  Variant result){
			left.getVariant().xor(right,result);
		}
    }
}
