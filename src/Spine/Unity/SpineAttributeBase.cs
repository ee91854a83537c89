/*
 * Attribute types for the Spine inspector: an abstract field attribute holding a data field name,
 * a prefix filter and an include-none flag, plus an atlas region attribute that stores an atlas
 * asset field name.
 */
using System;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>A base attribute class used for Spine Inspector GUI.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}

	public class SpineAtlasRegion : UnityEngine.PropertyAttribute {
		public string atlasAssetField;

		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
