/*
 * Extends Parameter with six plain integer properties grouped in pairs for a family, a block and
 * an applicative function, each a value and an index, stored and returned unchanged. Being
 * internal, the class is visible only inside its own assembly.
 */
namespace Ps2Interpreter
{
	internal class RSXParameter : Parameter
	{
		#region fields
		/// <summary>
		/// Family fields start at -1 while the four block and function fields default to 0, so an
		/// unset family reads -1.
		/// </summary>
		private int m_iFamily = -1;
		private int m_iFamilyIndex = -1;
		private int m_iBlock;
		private int m_iBlockIndex;
		private int m_iAppFct;
		private int m_iAppFctIndex;
		#endregion

		#region Getters & Setters
		
		public int Family
		{
			get
			{
				return m_iFamily;
			}
			set
			{
				m_iFamily = value;
			}
		}

		public int FamilyIndex
		{
			get
			{
				return m_iFamilyIndex;
			}
			set
			{
				m_iFamilyIndex = value;
			}
		}
		
		public int Block
		{
			get
			{
				return m_iBlock;
			}
			set
			{
				m_iBlock = value;
			}
		}

		public int BlockIndex
		{
			get
			{
				return m_iBlockIndex;
			}
			set
			{
				m_iBlockIndex = value;
			}
		}

		public int AppFct
		{
			get
			{
				return m_iAppFct;
			}
			set
			{
				m_iAppFct = value;
			}
		}

		public int AppFctIndex
		{
			get
			{
				return m_iAppFctIndex;
			}
			set
			{
				m_iAppFctIndex = value;
			}
		}

		#endregion
	}

}
