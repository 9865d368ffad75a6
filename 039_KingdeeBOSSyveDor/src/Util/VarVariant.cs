using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x0200001B RID: 27
    internal class VarVariant : VarBase
    {
        // Token: 0x06000083 RID: 131 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Add(right, result);
        }

        // Token: 0x06000084 RID: 132 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Subtract(right, result);
        }

        // Token: 0x06000085 RID: 133 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Multiply(right, result);
        }

        // Token: 0x06000086 RID: 134 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Divide(right, result);
        }

        // Token: 0x06000087 RID: 135 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Mod(right, result);
        }

        // Token: 0x06000088 RID: 136 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).And(right, result);
        }

        // Token: 0x06000089 RID: 137 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Or(right, result);
        }

        // Token: 0x0600008A RID: 138 RVA: 0x00003C3A File Offset: 0x00001E3A
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            ((Variant)left.GetValue()).Xor(right, result);
        }
    }
}
