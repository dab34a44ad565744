using System;

namespace Aspose.Obfuscator
{
    /// <summary>
    /// Watermark attribute for obfuscator
    /// 
    /// </summary>
    public class Watermark : Attribute
    {
        /// <summary>
        /// Holds the string passed to the constructor, which a returns.
        /// </summary>
        private string watemark;
        /// <summary>
        /// Initializes a new instance of the <see cref="Watermark"/> class.
        /// </summary>
        /// <param name="watemark">The watemark.</param>
        public Watermark(string watemark)
        {
            this.watemark = watemark;
        }
        /// <summary>
        /// Gets or sets the a.
        /// </summary>
        /// <value>
        /// The a.
        /// </value>
        public virtual string a
        {
            get
            {
                return watemark;
            }
            set
            {
                value = this.watemark;
            }
        }
    }
}
