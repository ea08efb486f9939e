/*
 * Describes one parameter as a mutable record. It holds a logical address, a mnemonic, a kind,
 * safety and storage classes, an EEPROM zone bitmask, a value range with default and current
 * values, a unit and decimal count, three flags and an optional table from values to labels. Each
 * property reads and writes one private field directly, with no validation, conversion or
 * cross-check between fields. Whatever code fills an instance therefore decides whether it is
 * consistent. The nested enums supply the codes these fields hold.
 */
using System;
using System.Collections.Generic;

namespace Ps2Interpreter
{

	public class Parameter
	{
		/// <summary>
		/// Each member is a single bit, so zones combine with bitwise OR; for example APP | SETTING
		/// gives 0x0201, and NONE (0) means no zone bit is set.
		/// </summary>
		[Flags]
		public enum enumEEPROMGPZoneType : ushort
		{
			GP_ZONE_MASK_NONE = 0x0000,
			GP_ZONE_MASK_APP = 0x0001,
			GP_ZONE_MASK_COMMON = 0x0002,
			GP_ZONE_MASK_CONFWITHRGLMOTOR = 0x0004,
			GP_ZONE_MASK_CONFIGURATION = 0x0008,
			GP_ZONE_MASK_MOTOR = 0x0010,
			GP_ZONE_MASK_MOTORWITHRGLCONF = 0x0020,
			GP_ZONE_MASK_NET = 0x0040,
			GP_ZONE_MASK_PRODUCTCOMM = 0x0080,
			GP_ZONE_MASK_SCOPE = 0x0100,
			GP_ZONE_MASK_SETTING = 0x0200
		}

		/// <summary>
		/// Members after the first take the next integer, so MONITORING is 1 and IDENT is 5; an
		/// integer cast to this type outside 0–5 matches no member.
		/// </summary>
		public enum enumSafetyType : ushort
		{
			UNKNOWN_SAFETY_TYPE = 0,
			MONITORING_SAFETY_TYPE,
			SETTING_SAFETY_TYPE,
			CONFIG_SAFETY_TYPE,
			COMMAND_SAFETY_TYPE,
			IDENT_SAFETY_TYPE
		}

		public enum enumStorageType : ushort
		{
			RAM_STORAGE_TYPE = 0,
			EEPCUSTOMER_STORAGE_TYPE,
			EEPPOWER_STORAGE_TYPE,
			EEPCTRL_STORAGE_TYPE				
		}

		/// <summary>
		/// Numbered 0 to 5 in order; unlike the ushort-based enums above, this one and
		/// enumValueType use the default int underlying type.
		/// </summary>
		public enum enumType
		{
			UNKNOWN_TYPE = 0,
			NUMERICAL_TYPE,
			LIST_TYPE,
			MIXED_TYPE,
			REGISTER_TYPE,
			MULTIPLE_LIST_TYPE
		}

		public enum enumValueType
		{
			SHORT_VALUE_TYPE = 0,
			UNSIGNED_SHORT_VALUE_TYPE,
		}
			
		private enumType                    m_eType;
		private enumSafetyType              m_eSafetyType;
		private enumStorageType             m_eStorageType;
		private enumEEPROMGPZoneType		m_EEPROM_gp_zone;
	
		private ushort						m_logicalAddress;
		/// <summary>
		/// Mnemonic and unit name start non-null, but their setters accept null as given.
		/// </summary>
		private string                      m_sMnemo = "";

		private enumValueType               m_eValueType;
		/// <summary>
		/// Min, max, default and current values are plain ints with nothing tying them together, so
		/// a current value outside MinValue..MaxValue is stored unchanged.
		/// </summary>
		private int                         m_iMaxValue;
		private int                         m_iMinValue;
		private int                         m_iDefaultValue;

		private int                         m_iCurrentValue;
		private string                      m_sUnitName = "";
		private uint                        m_uiNbDecimal;

		private bool                        m_bIsVisible;
		private bool                        m_bIsProtected;
		private bool                        m_bIsSigned;

		/// <summary>
		/// Null until assigned, since it has no initializer; the PossibleValues getter returns this
		/// same dictionary, so edits made by a caller change this parameter's table.
		/// </summary>
		private Dictionary<int, string>     m_dicoPossibleValues;
		private string                      m_sPossibleValuesDicoName;

		public string Mnemo
		{
			get
			{
				return m_sMnemo;
			}
			set
			{
				m_sMnemo = value;
			}
		}

		public ushort LogicalAddress
		{
			get
			{
				return m_logicalAddress;
			}
			set
			{
				m_logicalAddress = value;
			}
		}
		public enumType Type
		{
			get
			{
				return m_eType;
			}
			set
			{
				m_eType = value;
			}
		}

		public enumSafetyType SafetyType
		{
			get
			{
				return m_eSafetyType;
			}
			set
			{
				m_eSafetyType = value;
			}
		}

		public enumStorageType StorageType
		{
			get
			{
				return m_eStorageType;
			}
			set
			{
				m_eStorageType = value;
			}
		}

		public enumValueType ValueType
		{
			get
			{
				return m_eValueType;
			}
			set
			{
				m_eValueType = value;
			}
		}

		public int MaxValue
		{
			get
			{
				return m_iMaxValue;
			}
			set
			{
				m_iMaxValue = value;
			}
		}

		public int MinValue
		{
			get
			{
				return m_iMinValue;
			}
			set
			{
				m_iMinValue = value;
			}
		}

		public int DefaultValue
		{
			get
			{
				return m_iDefaultValue;
			}
			set
			{
				m_iDefaultValue = value;
			}
		}

        /// <summary>
        /// Exposes the EEPROM zone bitmask; despite the Get in its name it is a read-write
        /// property.
        /// </summary>
        public enumEEPROMGPZoneType EEPROMGetZoneValue
        {
            get
            {
                return m_EEPROM_gp_zone;
            }
            set
            {
                m_EEPROM_gp_zone = value;
            }
        }

		public int CurrentValue
		{
			get
			{
				return m_iCurrentValue;
			}
			set
			{
				m_iCurrentValue = value;
			}
		}

		public string UnitName
		{
			get
			{
				return m_sUnitName;
			}
			set
			{
				m_sUnitName = value;
			}
		}

		public uint NbDecimal
		{
			get
			{
				return m_uiNbDecimal;
			}
			set
			{
				m_uiNbDecimal = value;
			}
		}

		public bool IsVisible
		{
			get
			{
				return m_bIsVisible;
			}
			set
			{
				m_bIsVisible = value;
			}
		}

		public bool IsProtected
		{
			get
			{
				return m_bIsProtected;
			}
			set
			{
				m_bIsProtected = value;
			}
		}

		public bool IsSigned
		{
			get
			{
				return m_bIsSigned;
			}
			set
			{
				m_bIsSigned = value;
			}
		}

		public Dictionary<int, string> PossibleValues
		{
			get
			{
				return m_dicoPossibleValues;
			}
			set
			{
				m_dicoPossibleValues = value;
			}
		}

		public string PossibleValuesDicoName
		{
			get
			{
				return m_sPossibleValuesDicoName;
			}
			set
			{
				m_sPossibleValuesDicoName = value;
			}
		}
	}
}
