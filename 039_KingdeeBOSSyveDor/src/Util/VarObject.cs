using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x02000018 RID: 24
    internal class VarObject : VarBase
    {
        // Token: 0x06000061 RID: 97 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000062 RID: 98 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000063 RID: 99 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000064 RID: 100 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000065 RID: 101 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000066 RID: 102 RVA: 0x00003095 File Offset: 0x00001295
        // Token: 0x06000067 RID: 103 RVA: 0x000030A0 File Offset: 0x000012A0
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            // Every operation on this type raises the unknown-type error, so an operand of this
            // type fails any expression it is part of.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x06000068 RID: 104 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            // Same unknown-type error as Add; none of these operations writes to result.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x06000069 RID: 105 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            // Reports the unknown-type error instead of computing a product.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x0600006A RID: 106 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
            // Reports the unknown-type error before any division is tried.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x0600006B RID: 107 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            // Reports the unknown-type error instead of a remainder.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x0600006C RID: 108 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            // Reports the unknown-type error; there are no bitwise rules for this type.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x0600006D RID: 109 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            // Reports the same unknown-type error as And.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }

        // Token: 0x0600006E RID: 110 RVA: 0x000030CC File Offset: 0x000012CC
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            // Reports the same unknown-type error as Or.
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持未知数据类型的运算", "002410030020959", SubSystemType.MOB, new object[0]));
        }
    }
}
