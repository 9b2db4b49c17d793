/*
 * Unity component that connects a UTable with a data source, loading a Table from the source into
 * the target and saving it back.
 */
using UnityEngine;

namespace BRARIMEX.Data
{
	/// <summary>
	/// ExecuteInEditMode makes OnEnable run in the editor too, so references get filled without
	/// entering play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class UTableMediator : MonoBehaviour
	{
		[SerializeField]
		UTable _target;
		[SerializeField]
		UTableDataSource _dataSource;

		public UTable Target
		{
			get { return _target; }
			set { _target = value; }
		}

		public Table Table
		{
			get { return Target != null ? Target.Table : null; }
			set { Target.Table = value; }
		}

		public UTableDataSource DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}

		/// <summary>
		/// Only empty references are filled, and only from components on the same GameObject, so
		/// values assigned in the inspector are kept.
		/// </summary>
		public virtual void OnEnable()
		{
			if (Target == null)
			{
				Target = GetComponent<UTable>();
			}

			if (DataSource == null)
			{
				DataSource = GetComponent<UTableDataSource>();
			}
		}

		/// <summary>
		/// DataSource must be set, otherwise this call throws.
		/// </summary>
		public void Load()
		{
			Table = DataSource.Load();
		}

		public void Save()
		{
			DataSource.Save(Table);
		}
	}
}
