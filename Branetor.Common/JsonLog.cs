/*
 * Holds one log entry as a data contract for the JSON serializer. Every member is optional, and
 * EmitDefaultValue=false drops any member left at its default. An entry built from a plain line
 * therefore omits all exception fields and carries only what was set.
 */
namespace Branetor.Common {
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class JsonLog {

        /// <summary>
        /// Left unset, the timestamp equals DateTime.MinValue and is omitted. A set value is
        /// written by DataContractJsonSerializer in its \/Date(...)\/ form.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime Timestamp { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Source { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Message { get; set; }

        /// <summary>
        /// The level is kept as text, so the null level of a plain line drops out of the JSON.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Level { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Details { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string ExceptionType { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string StackTrace { get; set; }

        /// <summary>
        /// These three inner fields describe only the first inner exception, not the rest of the
        /// chain.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string InnerExceptionType { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string InnerException { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string InnerStackTrace { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Thread { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Application { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string User { get; set; }

    }

}
