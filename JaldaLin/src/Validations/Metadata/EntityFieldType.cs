#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace JaldaLin.Validations.Metadata
{
    /// <summary>
    /// The data types that mapped to database fields.
    /// </summary>
    [DataContract]
    public enum EntityFieldType
    {
        /// <summary>
        /// The none property type, which has no line in the database.
        /// </summary>
        None,

        /// <summary>
        /// The text property type.
        /// </summary>
        Text,

        /// <summary>
        /// The password property type.
        /// </summary>
        Password,

        /// <summary>
        /// The number property type, without decimals.
        /// </summary>
        Integer,

        /// <summary>
        /// The number property type, with decimals.
        /// </summary>
        Decimal,

        /// <summary>
        /// The boolean property type.
        /// </summary>
        Boolean,

        /// <summary>
        /// The date.
        /// </summary>
        Date,

        /// <summary>
        /// The time.
        /// </summary>
        Time,

        /// <summary>
        /// The date time.
        /// </summary>
        DateTime,

        /// <summary>
        /// The collection property type.
        /// </summary>
        Collection,

        /// <summary>
        /// The object property type.
        /// </summary>
        Object
    }
}
