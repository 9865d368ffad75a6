/*
 * Maps workflow receiver rows and their post rows onto Kingdee BOS dynamic entities, with parallel
 * history classes bound to separate history tables. Each class holds a static DynamicObjectType
 * whose alias names the table and whose registered properties give the column mapping. Its typed
 * accessors read and write the wrapped DataEntity by indexing with those static DynamicProperty
 * objects. Receiver owns two child collections exposed through lazily built typed views. The
 * history classes inherit from the live ones but declare same-named static fields and accessors
 * that hide the base members, so the mapping used depends on the static type of the reference.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// 接收者
    /// </summary>    
    public class Receiver : DynamicObjectView
    {
        /// <summary>
        /// Static initializers run in textual order, so this type must stay above the property
        /// fields below, which register themselves on it.
        /// </summary>
        public static readonly DynamicObjectType ReceiverType = new DynamicObjectType("Receiver", null, null, (DataEntityTypeFlag)0, new object[] {new DataEntityTypeAttribute(){Alias = @"t_wf_receiver"}});


        /// <summary>
        /// Each registration pairs an entity property name with a column alias and a CLR type; Id
        /// maps to FId and is flagged as the primary key.
        /// </summary>
        public static readonly DynamicProperty IdProperty = ReceiverType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] {new SimplePropertyAttribute(true){Alias = @"FId",PrimaryKey = true}});
        public static readonly DynamicProperty AssignIdProperty = ReceiverType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FAssignId"}});
        /// <summary>
        /// Registered as long, so the getter's unboxing cast needs a boxed long; a boxed int stored
        /// under this property would make the cast throw InvalidCastException.
        /// </summary>
        public static readonly DynamicProperty ReceiverIdProperty = ReceiverType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FReceiverId"}});
        public static readonly DynamicProperty TitleProperty = ReceiverType.RegisterSimpleProperty("Title", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FTitle"}});
        public static readonly DynamicProperty ContentProperty = ReceiverType.RegisterSimpleProperty("Content", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FContent"}});
        public static readonly DynamicProperty ConsignStatusProperty = ReceiverType.RegisterSimpleProperty("ConsignStatus", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignStatus"}});
        public static readonly DynamicProperty ConsignorProperty = ReceiverType.RegisterSimpleProperty("Consignor", typeof(long), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignor"}});
        /// <summary>
        /// Registered as int, while the wrapper property below exposes it as ReceiverAddsignStatus;
        /// see that getter's cast.
        /// </summary>
        public static readonly DynamicProperty AddsignStatusProperty = ReceiverType.RegisterSimpleProperty("AddsignStatus", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FAddsignStatus"}});
        /// <summary>
        /// Reading ReceiverPost.ReceiverPostType here forces ReceiverPost's static fields to
        /// initialize first, so child rows of a live receiver use the live post type.
        /// </summary>
        public static readonly DynamicProperty ReceiverPostsProperty = ReceiverType.RegisterCollectionProperty("ReceiverPosts", ReceiverPost.ReceiverPostType);
        public static readonly DynamicProperty ConsignNamesProperty = ReceiverType.RegisterSimpleProperty("ConsignNames", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignNames"}});
        /// <summary>
        /// The history type registers no counterpart to this collection.
        /// </summary>
        public static readonly DynamicProperty EntrustReceiversProperty = ReceiverType.RegisterCollectionProperty("EntrustReceivers", EntrustReceiver.EntrustReceiverType);

        /// <summary>
        /// Typed view caches, built on the first read of ReceiverPosts or EntrustReceivers and kept
        /// for the life of this wrapper instance.
        /// </summary>
        private DynamicObjectViewCollection<ReceiverPost> _receiverPosts;
        private DynamicObjectViewCollection<EntrustReceiver> _entrustReceivers;        
        
        
        /// <summary>
        /// Creates a fresh entity of ReceiverType and passes it to the wrapping constructor.
        /// </summary>
        public Receiver()
        :this(new DynamicObject(ReceiverType))
        {
        }
        
        /// <summary>
        /// Wraps an existing entity without checking its type; the accessors assume it carries the
        /// properties registered on ReceiverType.
        /// </summary>
        public Receiver(DynamicObject obj)
            : base(obj)
        {
        }
        
        /// <summary>
        /// Each conversion builds a new wrapper, so two conversions of the same entity do not share
        /// cached collection views.
        /// </summary>
        public static implicit operator Receiver(DynamicObject obj)
        {
            return new Receiver(obj);
        }





        public string Id
        {
            get
            {
                return (string)this.DataEntity[IdProperty];
            }
            set
            {
                this.DataEntity[IdProperty] = value;
            }
        }


        public string AssignId
        {
            get
            {
                return (string)this.DataEntity[AssignIdProperty];
            }
            set
            {
                this.DataEntity[AssignIdProperty] = value;
            }
        }


        public long ReceiverId
        {
            get
            {
                // Unboxes to long; the stored value must be a boxed long, not another numeric
                // type.
                return (long)this.DataEntity[ReceiverIdProperty];
            }
            set
            {
                this.DataEntity[ReceiverIdProperty] = value;
            }
        }


        public string Title
        {
            get
            {
                return (string)this.DataEntity[TitleProperty];
            }
            set
            {
                this.DataEntity[TitleProperty] = value;
            }
        }


        public string Content
        {
            get
            {
                return (string)this.DataEntity[ContentProperty];
            }
            set
            {
                this.DataEntity[ContentProperty] = value;
            }
        }


        public int ConsignStatus
        {
            get
            {
                return (int)this.DataEntity[ConsignStatusProperty];
            }
            set
            {
                this.DataEntity[ConsignStatusProperty] = value;
            }
        }


        public long Consignor
        {
            get
            {
                return (long)this.DataEntity[ConsignorProperty];
            }
            set
            {
                this.DataEntity[ConsignorProperty] = value;
            }
        }

        /// <summary>
        /// 加签状态
        /// </summary>
        [SimpleProperty()]
        public ReceiverAddsignStatus AddsignStatus
        {
            get
            {
                // Unboxes straight to the enum; C# allows this when the box holds the enum itself
                // or its exact underlying integral type, so the int registration must match that
                // underlying type.
                return (ReceiverAddsignStatus)this.DataEntity[AddsignStatusProperty];
            }
            set
            {
                // The enum value is boxed as ReceiverAddsignStatus rather than int; the getter's
                // cast accepts it back.
                this.DataEntity[AddsignStatusProperty] = value;
            }
        }


        public DynamicObjectViewCollection<ReceiverPost> ReceiverPosts
        {
            get
            {
                // Built on first access from the collection the entity holds and reused on later
                // reads; the cast needs the stored value to be a DynamicObjectCollection.
                if (this._receiverPosts == null)
                {
                    this._receiverPosts = new DynamicObjectViewCollection<ReceiverPost>((DynamicObjectCollection)this.DataEntity[ReceiverPostsProperty]);
                }

                return this._receiverPosts;
            }
        }


        public string ConsignNames
        {
            get
            {
                return (string)this.DataEntity[ConsignNamesProperty];
            }
            set
            {
                this.DataEntity[ConsignNamesProperty] = value;
            }
        }

        public DynamicObjectViewCollection<EntrustReceiver> EntrustReceivers
        {
            get
            {
                if (this._entrustReceivers == null)
                {
                    // Same lazy pattern as ReceiverPosts, over the EntrustReceivers collection of
                    // the entity.
                    this._entrustReceivers = new DynamicObjectViewCollection<EntrustReceiver>((DynamicObjectCollection)this.DataEntity[EntrustReceiversProperty]);
                }

                return this._entrustReceivers;
            }
        }

    }

    /// <summary>
    /// 接收者明细历史
    /// </summary>    
    public class ReceiverHis : Receiver
    {
        /// <summary>
        /// The static fields below share names with Receiver's and hide them, so code inside
        /// ReceiverHis resolves to these history registrations.
        /// </summary>
        public static readonly DynamicObjectType ReceiverHisType = new DynamicObjectType("ReceiverHis", null, null, (DataEntityTypeFlag)0, new object[] {new DataEntityTypeAttribute(){Alias = @"T_WF_RECEIVERHIS"}});


        public static readonly DynamicProperty IdProperty = ReceiverHisType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] {new SimplePropertyAttribute(true){Alias = @"FId",PrimaryKey = true}});
        public static readonly DynamicProperty AssignIdProperty = ReceiverHisType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FAssignId"}});
        public static readonly DynamicProperty ReceiverIdProperty = ReceiverHisType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FReceiverId"}});
        public static readonly DynamicProperty TitleProperty = ReceiverHisType.RegisterSimpleProperty("Title", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FTitle"}});
        public static readonly DynamicProperty ContentProperty = ReceiverHisType.RegisterSimpleProperty("Content", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FContent"}});
        public static readonly DynamicProperty ConsignStatusProperty = ReceiverHisType.RegisterSimpleProperty("ConsignStatus", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignStatus"}});
        public static readonly DynamicProperty ConsignorProperty = ReceiverHisType.RegisterSimpleProperty("Consignor", typeof(long), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignor"}});
        public static readonly DynamicProperty AddsignStatusProperty = ReceiverHisType.RegisterSimpleProperty("AddsignStatus", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FAddsignStatus"}});
        /// <summary>
        /// Uses ReceiverPostHis.ReceiverPostType, the hiding field, so a history receiver's child
        /// rows are history post rows.
        /// </summary>
        public static readonly DynamicProperty ReceiverPostsProperty = ReceiverHisType.RegisterCollectionProperty("ReceiverPosts", ReceiverPostHis.ReceiverPostType);
        public static readonly DynamicProperty ConsignNamesProperty = ReceiverHisType.RegisterSimpleProperty("ConsignNames", typeof(string), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FConsignNames"}});
        

        /// <summary>
        /// Hides Receiver's cache field and is typed for history posts; the base field is filled
        /// only when the base ReceiverPosts getter runs.
        /// </summary>
        private DynamicObjectViewCollection<ReceiverPostHis> _receiverPosts;
        
                
        /// <summary>
        /// The chain goes this(obj) and then Receiver(obj), so Receiver's parameterless constructor
        /// and ReceiverType are not used for a new history entity.
        /// </summary>
        public ReceiverHis()
        :this(new DynamicObject(ReceiverHisType))
        {
        }
        
        public ReceiverHis(DynamicObject obj)
            : base(obj)
        {
        }
        
        /// <summary>
        /// Assigning a DynamicObject to a Receiver variable picks Receiver's operator instead,
        /// because this operator converts only to ReceiverHis.
        /// </summary>
        public static implicit operator ReceiverHis(DynamicObject obj)
        {
            return new ReceiverHis(obj);
        }





        /// <summary>
        /// Hides Receiver.Id, so it runs only through a ReceiverHis-typed reference and indexes
        /// with the IdProperty of ReceiverHisType.
        /// </summary>
        public string Id
        {
            get
            {
                return (string)this.DataEntity[IdProperty];
            }
            set
            {
                this.DataEntity[IdProperty] = value;
            }
        }


        public string AssignId
        {
            get
            {
                return (string)this.DataEntity[AssignIdProperty];
            }
            set
            {
                this.DataEntity[AssignIdProperty] = value;
            }
        }


        public long ReceiverId
        {
            get
            {
                return (long)this.DataEntity[ReceiverIdProperty];
            }
            set
            {
                this.DataEntity[ReceiverIdProperty] = value;
            }
        }


        public string Title
        {
            get
            {
                return (string)this.DataEntity[TitleProperty];
            }
            set
            {
                this.DataEntity[TitleProperty] = value;
            }
        }


        public string Content
        {
            get
            {
                return (string)this.DataEntity[ContentProperty];
            }
            set
            {
                this.DataEntity[ContentProperty] = value;
            }
        }


        public int ConsignStatus
        {
            get
            {
                return (int)this.DataEntity[ConsignStatusProperty];
            }
            set
            {
                this.DataEntity[ConsignStatusProperty] = value;
            }
        }


        public long Consignor
        {
            get
            {
                return (long)this.DataEntity[ConsignorProperty];
            }
            set
            {
                this.DataEntity[ConsignorProperty] = value;
            }
        }

        /// <summary>
        /// 加签状态
        /// </summary>
        [SimpleProperty()]
        public ReceiverAddsignStatus AddsignStatus
        {
            get
            {
                // Same unboxing rule as the live AddsignStatus getter, against the history
                // registration.
                return (ReceiverAddsignStatus)this.DataEntity[AddsignStatusProperty];
            }
            set
            {
                this.DataEntity[AddsignStatusProperty] = value;
            }
        }


        public DynamicObjectViewCollection<ReceiverPostHis> ReceiverPosts
        {
            get
            {
                // Wraps the history post collection of the entity; typed as ReceiverPostHis so
                // items read through the history registrations.
                if (this._receiverPosts == null)
                {
                    this._receiverPosts = new DynamicObjectViewCollection<ReceiverPostHis>((DynamicObjectCollection)this.DataEntity[ReceiverPostsProperty]);
                }

                return this._receiverPosts;
            }
        }


        public string ConsignNames
        {
            get
            {
                return (string)this.DataEntity[ConsignNamesProperty];
            }
            set
            {
                this.DataEntity[ConsignNamesProperty] = value;
            }
        }

    }


    /// <summary>
    /// 接收者岗位
    /// </summary>    
    public class ReceiverPost : DynamicObjectView
    {
        /// <summary>
        /// Child entity type on the post table; Receiver registers it as the item type of its
        /// ReceiverPosts collection.
        /// </summary>
        public static readonly DynamicObjectType ReceiverPostType = new DynamicObjectType("ReceiverPost", null, null, (DataEntityTypeFlag)0, new object[] {new DataEntityTypeAttribute(){Alias = @"T_WF_RECEIVERPOST"}});


        /// <summary>
        /// DetailId is the string key column FDetailId, while ReceiverPostId is stored as an int.
        /// </summary>
        public static readonly DynamicProperty DetailIdProperty = ReceiverPostType.RegisterSimpleProperty("DetailId", typeof(string), null, false, new object[] {new SimplePropertyAttribute(true){Alias = @"FDetailId",PrimaryKey = true}});
        public static readonly DynamicProperty ReceiverPostIdProperty = ReceiverPostType.RegisterSimpleProperty("ReceiverPostId", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FReceiverPostId"}});






        
        
        /// <summary>
        /// Creates a fresh entity of the live post type.
        /// </summary>
        public ReceiverPost()
        :this(new DynamicObject(ReceiverPostType))
        {
        }
        
        public ReceiverPost(DynamicObject obj)
            : base(obj)
        {
        }
        
        /// <summary>
        /// Each conversion yields a new wrapper around the same entity.
        /// </summary>
        public static implicit operator ReceiverPost(DynamicObject obj)
        {
            return new ReceiverPost(obj);
        }





        public string DetailId
        {
            get
            {
                return (string)this.DataEntity[DetailIdProperty];
            }
            set
            {
                this.DataEntity[DetailIdProperty] = value;
            }
        }


        public int ReceiverPostId
        {
            get
            {
                // Unboxes to int, matching the int registration above; any other boxed numeric
                // type would throw.
                return (int)this.DataEntity[ReceiverPostIdProperty];
            }
            set
            {
                this.DataEntity[ReceiverPostIdProperty] = value;
            }
        }

    }

    /// <summary>
    /// 接收者岗位历史
    /// </summary>    
    public class ReceiverPostHis : ReceiverPost
    {
        /// <summary>
        /// This new static field hides ReceiverPost.ReceiverPostType and points at the history
        /// table. DetailId and ReceiverPostId are registered again on this history type below.
        /// </summary>
        public static readonly DynamicObjectType ReceiverPostType = new DynamicObjectType("ReceiverPostHis", null, null, (DataEntityTypeFlag)0, new object[] {new DataEntityTypeAttribute(){Alias = @"T_WF_RECEIVERPOSTHIS"}});

        public static readonly DynamicProperty DetailIdProperty = ReceiverPostType.RegisterSimpleProperty("DetailId", typeof(string), null, false, new object[] {new SimplePropertyAttribute(true){Alias = @"FDetailId",PrimaryKey = true}});
        public static readonly DynamicProperty ReceiverPostIdProperty = ReceiverPostType.RegisterSimpleProperty("ReceiverPostId", typeof(int), null, false, new object[] {new SimplePropertyAttribute(){Alias = @"FReceiverPostId"}});

        
                
        
        /// <summary>
        /// Unqualified ReceiverPostType here resolves to the history type declared in this class,
        /// not the base field.
        /// </summary>
        public ReceiverPostHis()
        :this(new DynamicObject(ReceiverPostType))
        {
        }
        
        /// <summary>
        /// Expects an object of the history type. Through a ReceiverPost reference the base getters
        /// run, which index with the properties registered on ReceiverPost.ReceiverPostType.
        /// </summary>
        public ReceiverPostHis(DynamicObject obj)
            : base(obj)
        {
        }
        
        /// <summary>
        /// Builds a ReceiverPostHis wrapper, so the hiding accessors below apply when the result is
        /// used through this type.
        /// </summary>
        public static implicit operator ReceiverPostHis(DynamicObject obj)
        {
            return new ReceiverPostHis(obj);
        }


        public string DetailId
        {
            get
            {
                // Indexes with the history DetailIdProperty, the key column FDetailId of the
                // history table.
                return (string)this.DataEntity[DetailIdProperty];
            }
            set
            {
                this.DataEntity[DetailIdProperty] = value;
            }
        }


        public int ReceiverPostId
        {
            get
            {
                // Unboxes to int against the history registration; the stored value must be a
                // boxed int.
                return (int)this.DataEntity[ReceiverPostIdProperty];
            }
            set
            {
                this.DataEntity[ReceiverPostIdProperty] = value;
            }
        }

    }

}
