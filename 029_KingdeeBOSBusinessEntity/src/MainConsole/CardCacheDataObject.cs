/*
 * Carries one cached card value for a user: the card and form it belongs to, the language, the
 * last update time, the stored value as a string, an operation type and a schema id. Each property
 * only reads or writes its own private field, with no checks. Numbers therefore start at zero,
 * strings at null and LastUpdateTime at DateTime.MinValue.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MainConsole
    {
    public class CardCacheDataObject
        {
        private int _id;
        /// <summary>
        /// ID
        /// </summary>
        public int Id
            {
            get { return _id; }
            set { _id = value; }
            }

        private int _cardid;
        /// <summary>
        /// 卡片唯一标识
        /// </summary>
        public int CardId
            {
            get { return _cardid; }
            set { _cardid = value; }
            }


        private string _formid;
        /// <summary>
        /// 卡片标识
        /// </summary>
        public string FormId
            {
            get { return _formid; }
            set { _formid = value; }
            }

        private long _userid;
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId
            {
            get { return _userid; }
            set { _userid = value; }
            }

        private int _lcid;
        /// <summary>
        /// 语言类型
        /// </summary>
        public int Lcid
            {
            get { return _lcid; }
            set { _lcid = value; }
            }

        private DateTime _lastupdatetime;
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdateTime
            {
            get { return _lastupdatetime; }
            set { _lastupdatetime = value; }
            }

        private string _valueobject;
        /// <summary>
        /// 值对象
        /// </summary>
        public string ValueObject
            {
            get { return _valueobject; }
            set { _valueobject = value; }
            }


        /// <summary>
        /// OperateType is a string, so the codes listed below must be compared as text, such as
        /// "1", and not as numbers.
        /// </summary>
        private string _operatetype;
        /// <summary>
        /// 操作类型
        /// 0	非业务操作
        /// 1	业务审核
        /// 2	提交
        /// 3	驳回
        /// </summary>
        public string OperateType
            {
            get { return _operatetype; }
            set { _operatetype = value; }
            }

        /// <summary>
        /// SchemaId has no description and is passed through unchanged.
        /// </summary>
        private string _schemaid;

        public string SchemaId
            {
            get { return _schemaid; }
            set { _schemaid = value; }
            }

        }

    }
