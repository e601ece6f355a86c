/*
 * Serializable metadata for one downloadable asset: name, notes, description, soft and hard
 * trigger lists, product id, dependencies, category, URL and platforms. The private fields carry
 * SerializeField so Unity serialises them, while the matching public properties only pass values
 * through. Populate fills the fields from a ServerData.AssetMetaData, replacing each null value so
 * that no string or list is left null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	[Serializable]
	public class AssetMetaData
	{
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _updateNote;
		[SerializeField]
		private string _description;
		[SerializeField]
		private List<string> _softTrigger;
		[SerializeField]
		private List<string> _hardTrigger;
		[SerializeField]
		private string _productId;
		[SerializeField]
		private List<string> _dependencies;
		[SerializeField]
		private string _category;
		[SerializeField]
		private string _url;
		/// <summary>
		/// Exposed through the Platforms property; the field name differs from the property name.
		/// </summary>
		[SerializeField]
		private List<string> _platform;


		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string UpdateNote
		{
			get { return _updateNote; }
			set { _updateNote = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public List<string> SoftTrigger
		{
			get { return _softTrigger; }
			set { _softTrigger = value; }
		}

		public List<string> HardTrigger
		{
			get { return _hardTrigger; }
			set { _hardTrigger = value; }
		}

		public string ProductId
		{
			get { return _productId; }
			set { _productId = value; }
		}

		public List<string> Dependencies
		{
			get { return _dependencies; }
			set { _dependencies = value; }
		}

		public string Category
		{
			get { return _category; }
			set { _category = value; }
		}

		public string URL
		{
			get { return _url; }
			set { _url = value; }
		}

		public List<string> Platforms
		{
			get { return _platform; }
			set { _platform = value; }
		}
		
		#region Constructors

		public AssetMetaData()
		{}

		#endregion
		
	
		/// <summary>
		/// Returns this for chaining. Null strings become string.Empty and null lists become new
		/// empty lists. Non-null lists are copied, so the result shares no list with the server
		/// object.
		/// </summary>
		public AssetMetaData Populate(ServerData.AssetMetaData serverMetaData)
		{
			this.Name = (serverMetaData.Name != null) ? serverMetaData.Name : string.Empty;
			this.UpdateNote = (serverMetaData.UpdateNote != null) ? serverMetaData.UpdateNote : string.Empty;
			this.Description = (serverMetaData.Description != null) ? serverMetaData.Description : string.Empty;
			this.SoftTrigger = (serverMetaData.SoftTrigger != null) ? new List<string>(serverMetaData.SoftTrigger) : new List<string>();
			this.HardTrigger = (serverMetaData.HardTrigger != null) ? new List<string>(serverMetaData.HardTrigger) : new List<string>();
			// IsNullOrEmpty gives the same result as a null check here, because an empty id maps
			// to string.Empty either way.
			this.ProductId = (!string.IsNullOrEmpty(serverMetaData.ProductId)) ? serverMetaData.ProductId : string.Empty;
			this.Dependencies = (serverMetaData.Dependencies != null) ? new List<string>(serverMetaData.Dependencies) : new List<string>();

			this.Category = (serverMetaData.Category != null) ? serverMetaData.Category : string.Empty;
			this.URL = (serverMetaData.URL != null) ? serverMetaData.URL : string.Empty;
			this.Platforms = (serverMetaData.Platforms != null) ? new List<string>(serverMetaData.Platforms) : new List<string>();
			
			return this;
		}
	}
}
