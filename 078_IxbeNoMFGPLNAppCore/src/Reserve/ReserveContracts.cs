using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// A converter of bills or views into reserve link select rows (AbsReserveConver and its subclasses).
    /// </summary>
    public interface IReserveConvert
    {
        List<ReserveLinkSelectRow> ToLink();
    }

    /// <summary>
    /// A reserve logic unit that runs one step of a reserve policy.
    /// </summary>
    public interface ILogicaUnit
    {
        void Do();
    }
}

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// A link header with one of its entry rows (RepUpateValueAction's LinkEntryPair).
    /// </summary>
    internal sealed class kn<TLink, TEntry>
    {
        public TLink link { get; }

        public TEntry entryRow { get; }

        public kn(TLink link, TEntry entryRow)
        {
            this.link = link;
            this.entryRow = entryRow;
        }
    }

    /// <summary>
    /// A link header, one of its entry rows and the converted row matched to it (RepUpateValueAction's LinkEntryConvert).
    /// </summary>
    internal sealed class ph<TLink, TEntry, TConvert>
    {
        public TLink link { get; }

        public TEntry entryRow { get; }

        public TConvert convert { get; }

        public ph(TLink link, TEntry entryRow, TConvert convert)
        {
            this.link = link;
            this.entryRow = entryRow;
            this.convert = convert;
        }
    }

    /// <summary>
    /// A three-part join key compared by value (form, bill and entry id).
    /// </summary>
    internal sealed class pg<T1, T2, T3> : IEquatable<pg<T1, T2, T3>>
    {
        private readonly Tuple<T1, T2, T3> _key;

        public pg(T1 item1, T2 item2, T3 item3)
        {
            _key = Tuple.Create(item1, item2, item3);
        }

        public bool Equals(pg<T1, T2, T3> other)
        {
            return other != null && _key.Equals(other._key);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as pg<T1, T2, T3>);
        }

        public override int GetHashCode()
        {
            return _key.GetHashCode();
        }
    }
}

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction
{
    /// <summary>
    /// A six-part join key compared by value (source form, bill, entry and demand form, bill, entry).
    /// </summary>
    internal sealed class kv<T1, T2, T3, T4, T5, T6> : IEquatable<kv<T1, T2, T3, T4, T5, T6>>
    {
        private readonly Tuple<T1, T2, T3, T4, T5, T6> _key;

        public kv(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6)
        {
            _key = Tuple.Create(item1, item2, item3, item4, item5, item6);
        }

        public bool Equals(kv<T1, T2, T3, T4, T5, T6> other)
        {
            return other != null && _key.Equals(other._key);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as kv<T1, T2, T3, T4, T5, T6>);
        }

        public override int GetHashCode()
        {
            return _key.GetHashCode();
        }
    }

    /// <summary>
    /// A reserve link with the source-demand change row matched to it (QtyUpdateBySrcDemandAtcion).
    /// </summary>
    internal sealed class pi<TLink, TChange>
    {
        public TLink link { get; }

        public TChange srcDemandUpdateInfo { get; }

        public pi(TLink link, TChange srcDemandUpdateInfo)
        {
            this.link = link;
            this.srcDemandUpdateInfo = srcDemandUpdateInfo;
        }
    }
}
