/*
 * Defines an attribute that tags a property or field with a required configuration name and an
 * optional comment. The name is fixed at construction, while the comment stays writable
 * afterwards.
 */
namespace Norbezo.Config
{
    using System;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ConfigurableAttribute : Attribute
    {
        public ConfigurableAttribute(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }
            this.Name = name;
        }

        /// <summary>
        /// Checks the comment before the name, so a null comment with an empty name throws
        /// ArgumentNullException rather than ArgumentException.
        /// </summary>
        public ConfigurableAttribute(string name, string comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }

            this.Name = name;
            this.Comment = comment;
        }

        #region Public Properties

        public string Comment { get; set; }

        public string Name { get; private set; }

        #endregion
    }
}
