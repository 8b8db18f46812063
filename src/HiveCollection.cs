using System;
using System.Collections;
using System.Windows.Forms;


namespace RegCompact.NET
{
	//*******************************************************************
	/// <summary>
	/// Represents A Collection Of Hive Objects
	/// </summary>
	public class HiveCollection
	{


		//*******************************************************************
		// PRIVATES
		//*******************************************************************

		//*******************************************************************
		// The Private Array List
		private ArrayList List;


		//*******************************************************************
		// CONSTRUCTORS
		//*******************************************************************
		
		//*******************************************************************
		/// <summary>
		/// Constructs A New Hive Collection Object
		/// </summary>
		public HiveCollection()
		{

			// Create The List
			List = new ArrayList(16);
		}


		//*******************************************************************
		// METHODS
		//*******************************************************************

		//*******************************************************************
		/// <summary>
		/// Add A Hive To The Collection
		/// </summary>
		/// <param name="newHive">New Hive To Add</param>
		public void Add(
			Hive newHive
			)
		{
			// Add The Hive To The Collection
			List.Add(newHive);
		}

		// An Indexer, To Access Any Hive In The Collection
		public Hive this[int index]
		{
			
			// Performs no bounds check of its own, so an index below zero or at or past Count
			// throws ArgumentOutOfRangeException from the underlying list.
			get
			{
				// Return The Hive
				return (Hive)List[index];
			}
		}


		//*******************************************************************
		// PROPERTIES
		//*******************************************************************

		// A Count Of All Hives
		public int Count
		{
			
			// Counts only hives that were added, so hivelist entries that were empty or failed to
			// build a Hive are not included.
			get
			{
				// Return The Count Of Hives
				return List.Count;
			}
		}

	}
}
