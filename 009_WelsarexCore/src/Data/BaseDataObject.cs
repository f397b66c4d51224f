using System;
using System.Runtime.Serialization;
using Welsarex.Core.Data.Storage;

namespace Welsarex.Core.Data 
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(Service))]
    public abstract class BaseDataObject : BaseModel
        , IPersistableObject, IIdentity
    {
        [DataMember(Name = "ID")]
        public Guid Identity { get; set; } = Guid.NewGuid(); //gets created in constructor to allow for normal construction by clients

        protected BaseDataObject()
        { }

        /// <summary>
        /// The copy keeps the source identity, so the copy stands for the same stored object.
        /// </summary>
        protected BaseDataObject(BaseDataObject obj)
        {
            // ReSharper disable once StyleCop.SA1181 - Cop can't get that it's ok.
            this.Identity = obj.Identity;
        }

        /// <summary>
        /// A new empty bag is built on each read, so values added to the result are not kept by
        /// this object.
        /// </summary>
        public PropertyBag InformationValues
        {
            get {
                var properties = new PropertyBag();

                return properties;
            }
        }

        [IgnoreDataMember]
        public virtual bool IsModified { //don't serialize this.
            get;
            set;
        }
    }
}
