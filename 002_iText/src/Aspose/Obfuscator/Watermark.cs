/*
 * An attribute that holds one text value, set by its constructor and read or replaced through the
 * virtual WatermarkText property.
 */
using System;

namespace Aspose.Obfuscator
{
	public class Watermark : Attribute
	{
		private string watermarkText;
		public Watermark(string watermarkText)
		{
			this.watermarkText = watermarkText;
		}
		public virtual string WatermarkText
		{
			get
			{
				return this.watermarkText;
			}
			set
			{
				watermarkText = value;
			}
		}
	}
}
