/*
 * Pairs an id with a title under the contract name INamedUnique. The two-argument constructor
 * stores its name argument as Title, and the parameterless one leaves both null.
 */
using System.Runtime.Serialization;

namespace NJM
{
    [DataContract(Name = "INamedUnique", Namespace = "solrovan.example/factorylib")]
    public class NamedUnique : Model.INamedUnique
    {
        public NamedUnique()
        {}

        public NamedUnique(string id, string name)
        {
            Id = id;
            Title = name;
        }

        [DataMember]
        public string Id
        {
            get;
            set;
        }

        [DataMember]
        public string Title
        {
            get;
            set;
        }
    }
}
