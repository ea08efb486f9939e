/*
 * Tests the per-instance calls of the wrapper against the shared description. They cover loading,
 * reads and writes with their range, list and consistency checks, mnemonic lookup, parameter
 * attributes, enum casts, protection, list and mixed values, producer relations, drive commands
 * and empty-string results. Each test gets a fresh instance through DeviceTest, so writes in one
 * test do not carry into another.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Ps2Interpreter.Tests
{
    public class WrapperTests : DeviceTest
    {
        [Fact]
        public void CreatesAndDestroysAnInstance()
        {
            // A second instance, separate from the fixture's, is created and destroyed on its own;
            // destroying a zero handle returns false.
            IntPtr other = Wrapper.pam_create_instance(".");

            Assert.NotEqual(IntPtr.Zero, other);
            Assert.True(Wrapper.pam_destroy_instance(other));
            Assert.False(Wrapper.pam_destroy_instance(IntPtr.Zero));
        }

        [Fact]
        public void LoadsADescriptionAndKeepsItWhenALoadFails()
        {
            UInt16 address = 0;

            Assert.True(Load(Description));
            // A length of zero is rejected even with valid text. The three bad texts cover an
            // unknown keyword, an attribute line before any param, and a range with one bound. LIM
            // still resolves afterwards, so a failed load keeps the description already loaded.
            Assert.False(Wrapper.load_device_description(pam, Description, 0));
            Assert.False(Load("param 1 A\nspeed 3"));
            Assert.False(Load("range 0 1\nparam 1 A"));
            Assert.False(Load("param 1 A\nrange 0"));
            Assert.True(Wrapper.get_address(pam, ref address, "LIM"));
            Assert.Equal(0x0102, address);
        }

        [Fact]
        public void ReadsAndWritesValuesWithTheConsistencyCheck()
        {
            UInt16 value = 0;
            Load(Description);

            // SPD's default -10 reads back as the pattern 0xFFF6 and casts to -10. Both bounds of
            // its range, -100 and 100, are inclusive.
            Assert.True(Wrapper.read_value(pam, ref value, 0x0100));
            Assert.Equal(-10, (Int16)value);
            Assert.True(Wrapper.write_value(pam, unchecked((UInt16)(-100)), 0x0100));
            Assert.False(Wrapper.write_value(pam, unchecked((UInt16)(-101)), 0x0100));
            Assert.False(Wrapper.write_value(pam, 101, 0x0100));
            // MODE lists only 0 and 3, so 2 is refused while consistency is on. With it off, 2 is
            // stored, as the later read shows. Once consistency is back on, 1 is refused again.
            Assert.True(Wrapper.write_value(pam, 3, 0x0101));
            Assert.False(Wrapper.write_value(pam, 2, 0x0101));
            Assert.True(Wrapper.disable_consistency(pam));
            Assert.True(Wrapper.write_value(pam, 2, 0x0101));
            Assert.True(Wrapper.enable_consistency(pam));
            Assert.False(Wrapper.write_value(pam, 1, 0x0101));
            Assert.True(Wrapper.read_value(pam, ref value, 0x0101));
            Assert.Equal(2, value);
            // AUX at 0x0200, flagged unknown, is expected to refuse both reads and writes. 0x0300
            // is absent from the dictionary.
            Assert.False(Wrapper.read_value(pam, ref value, 0x0200));
            Assert.False(Wrapper.write_value(pam, 0, 0x0200));
            Assert.False(Wrapper.read_value(pam, ref value, 0x0300));
        }

        [Fact]
        public void TurnsAMnemonicIntoAnAddressAndBack()
        {
            UInt16 address = 0;
            Load(Description);

            Assert.True(Wrapper.get_address(pam, ref address, "MODE"));
            Assert.Equal(0x0101, address);
            Assert.Equal("MODE", Wrapper.get_mnemonic(pam, 0x0101));
            Assert.False(Wrapper.get_address(pam, ref address, "NOPE"));
        }

        [Fact]
        public void DescribesAParameterAsACallerFillsIt()
        {
            // The outputs are raw UInt16 and are cast to Int16 below because SPD is signed, giving
            // -100, 100 and -10.
            UInt16 min = 0, max = 0, defaultValue = 0, unitIndex = 0, zone = 0;
            Int16 multiplier = 0;
            Int32 decimals = 0;
            bool hasDefault = false, signed = false, visible = false, known = false;
            Load(Description);

            Assert.True(Wrapper.get_range(pam, ref min, ref max, 0x0100));
            Assert.True(Wrapper.get_default_value(pam, ref hasDefault, ref defaultValue, 0x0100));
            Assert.True(Wrapper.is_signed(pam, ref signed, 0x0100));
            Assert.True(Wrapper.get_number_of_decimals(pam, ref decimals, 0x0100));
            // Unit index 0x57 and multiplier -1 come from SPD's unit line.
            Assert.True(Wrapper.get_unit_drivecom(pam, ref unitIndex, ref multiplier, 0x0100));
            Assert.True(Wrapper.is_visible(pam, ref visible, 0x0100));
            Assert.True(Wrapper.is_known_by_a_device(pam, ref known, 0x0100));
            Assert.True(Wrapper.get_eeprom_gp_zone_mask_value(pam, ref zone, 0x0100));
            Parameter speed = new Parameter
            {
                MinValue = (Int16)min, MaxValue = (Int16)max, DefaultValue = (Int16)defaultValue,
                IsSigned = signed, NbDecimal = (uint)decimals, IsVisible = visible,
                UnitName = Wrapper.get_unit_mnemonic(pam, 0x0100),
                EEPROMGetZoneValue = (Parameter.enumEEPROMGPZoneType)zone
            };

            Assert.Equal((-100, 100, -10), (speed.MinValue, speed.MaxValue, speed.DefaultValue));
            Assert.True(hasDefault && speed.IsSigned && speed.IsVisible && known);
            Assert.Equal((1u, "rpm", 0x57, -1), (speed.NbDecimal, speed.UnitName, unitIndex, multiplier));
            // The zone value is cast straight onto the flags enum. For SPD the test expects the
            // app, setting and configuration flags set and the common flag clear.
            Assert.True(speed.EEPROMGetZoneValue.HasFlag(Parameter.enumEEPROMGPZoneType.GP_ZONE_MASK_APP | Parameter.enumEEPROMGPZoneType.GP_ZONE_MASK_SETTING));
            Assert.True(speed.EEPROMGetZoneValue.HasFlag(Parameter.enumEEPROMGPZoneType.GP_ZONE_MASK_CONFIGURATION));
            Assert.False(speed.EEPROMGetZoneValue.HasFlag(Parameter.enumEEPROMGPZoneType.GP_ZONE_MASK_COMMON));

            // LIM has no default and is unsigned and hidden, and AUX is flagged unknown, so all
            // four outputs are false. Each call still returns true because the address exists.
            Assert.True(Wrapper.get_default_value(pam, ref hasDefault, ref defaultValue, 0x0102));
            Assert.True(Wrapper.is_signed(pam, ref signed, 0x0102));
            Assert.True(Wrapper.is_visible(pam, ref visible, 0x0102));
            Assert.True(Wrapper.is_known_by_a_device(pam, ref known, 0x0200));
            Assert.False(hasDefault || signed || visible || known);
            Assert.False(Wrapper.get_range(pam, ref min, ref max, 0x0300));
        }

        [Fact]
        public void CastsTheRawTypesOntoTheParameterEnums()
        {
            Int32 type = 0, safety = 0, storage = 0;
            Load(Description);

            // The integers from the types lines, 2 5 3 for MODE and 3 3 2 for LIM, map onto the
            // enums by plain value casts.
            Assert.True(Wrapper.get_types(pam, ref type, ref safety, ref storage, 0x0101));
            Parameter mode = new Parameter
            {
                Type = (Parameter.enumType)type,
                SafetyType = (Parameter.enumSafetyType)safety,
                StorageType = (Parameter.enumStorageType)storage
            };
            Assert.True(Wrapper.get_types(pam, ref type, ref safety, ref storage, 0x0102));

            Assert.Equal(Parameter.enumType.LIST_TYPE, mode.Type);
            Assert.Equal(Parameter.enumSafetyType.IDENT_SAFETY_TYPE, mode.SafetyType);
            Assert.Equal(Parameter.enumStorageType.EEPCTRL_STORAGE_TYPE, mode.StorageType);
            Assert.Equal(Parameter.enumType.MIXED_TYPE, (Parameter.enumType)type);
            Assert.Equal(Parameter.enumSafetyType.CONFIG_SAFETY_TYPE, (Parameter.enumSafetyType)safety);
            Assert.Equal(Parameter.enumStorageType.EEPPOWER_STORAGE_TYPE, (Parameter.enumStorageType)storage);
        }

        [Fact]
        public void ProtectsAParameterAgainstWrites()
        {
            bool isProtected = false;
            Load(Description);

            // LIM is declared protected, so writes fail until set_protection clears the flag. Any
            // parameter can be protected, but an address outside the dictionary returns false.
            Assert.True(Wrapper.is_protected(pam, ref isProtected, 0x0102));
            Assert.True(isProtected);
            Assert.False(Wrapper.write_value(pam, 10, 0x0102));
            Assert.True(Wrapper.set_protection(pam, false, 0x0102));
            Assert.True(Wrapper.write_value(pam, 10, 0x0102));
            Assert.True(Wrapper.set_protection(pam, true, 0x0100));
            Assert.True(Wrapper.is_protected(pam, ref isProtected, 0x0100));
            Assert.True(isProtected);
            Assert.False(Wrapper.set_protection(pam, true, 0x0300));
        }

        [Fact]
        public void GivesTheListAndMixedValues()
        {
            Int32 count = 0;
            UInt16 value = 0;
            IntPtr values = IntPtr.Zero;
            Load(Description);

            // List mnemonics keep declaration order, so index 1 is RUN, the name for value 3.
            Assert.True(Wrapper.get_number_of_list_mnemonics(pam, ref count, 0x0101));
            Assert.Equal(2, count);
            Assert.Equal("RUN", Wrapper.get_one_list_mnemonic(pam, 1, 0x0101));
            Assert.True(Wrapper.get_number_of_mixed_mnemonics(pam, ref count, 0x0102));
            Assert.Equal(1, count);
            // The mixed entry returns its mnemonic and gives its raw value 0xFFFF through the ref
            // argument.
            Assert.Equal("NONE", Wrapper.get_one_mixed_specific_value(pam, ref value, 0, 0x0102));
            Assert.Equal(0xFFFF, value);

            Assert.True(Wrapper.get_possible_list_values(pam, ref count, ref values, 0x0101));
            short[] possible = new short[count];
            Marshal.Copy(values, possible, 0, count);
            Assert.Equal(new short[] { 0, 3 }, possible);
            // The release takes the pointer by ref and is expected to set it to zero.
            Wrapper.release_possible_list_values(ref values);
            Assert.Equal(IntPtr.Zero, values);
        }

        [Fact]
        public void GivesTheProducerRelations()
        {
            Int32 count = 0;
            IntPtr values = IntPtr.Zero;
            Load(Description);

            // The affected addresses come from SPD's affects lines, in declaration order.
            Assert.True(Wrapper.get_producer_affected_values(pam, ref count, ref values, 0x0100));
            short[] affected = new short[count];
            Marshal.Copy(values, affected, 0, count);
            Assert.Equal(new short[] { 0x0101, 0x0102 }, affected);
            Wrapper.release_producer_affected_values(ref values);
            Assert.Equal(IntPtr.Zero, values);

            UInt16[] defaults = new UInt16[2];
            // count goes in as 1, which the test expects to limit writing to one slot, and comes
            // back as 2, the number of affected parameters. Only defaults[0] gets 3, the value on
            // the first affects line; defaults[1] stays 0.
            count = 1;
            Assert.True(Wrapper.get_producer_default_values(pam, ref count, ref defaults[0], 0x0100));
            Assert.Equal(2, count);
            Assert.Equal(new UInt16[] { 3, 0 }, defaults);
        }

        [Fact]
        public void SendsTheDriveCommands()
        {
            UInt16 value = 0;
            Load(Description);
            // These writes move SPD and MODE away from their defaults and give LIM a value before
            // the factory reset.
            Wrapper.write_value(pam, 50, 0x0100);
            Wrapper.write_value(pam, 0, 0x0101);
            Wrapper.set_protection(pam, false, 0x0102);
            Wrapper.write_value(pam, 20, 0x0102);

            // After the reset SPD and MODE return to their defaults, -10 and 3, while LIM, which
            // has no default line, keeps 20.
            Assert.True(Wrapper.back_to_factory_settings(pam));
            Assert.True(Wrapper.read_value(pam, ref value, 0x0100));
            Assert.Equal(-10, (Int16)value);
            Assert.True(Wrapper.read_value(pam, ref value, 0x0101));
            Assert.Equal(3, value);
            Assert.True(Wrapper.read_value(pam, ref value, 0x0102));
            Assert.Equal(20, value);
            Assert.True(Wrapper.flush_errors(pam));
        }

        [Fact]
        public void StringHelpersGiveEmptyWhereThePointerStaysUnset()
        {
            UInt16 value = 7;
            Load(Description);

            // Each call asks for something absent: an unknown address, a parameter with no unit,
            // list index 2 of two entries, and mixed index 1 of one entry. Each returns an empty
            // string, and the mixed call leaves value at 7.
            Assert.Equal("", Wrapper.get_mnemonic(pam, 0x0300));
            Assert.Equal("", Wrapper.get_unit_mnemonic(pam, 0x0101));
            Assert.Equal("", Wrapper.get_one_list_mnemonic(pam, 2, 0x0101));
            Assert.Equal("", Wrapper.get_one_mixed_specific_value(pam, ref value, 1, 0x0102));
            Assert.Equal(7, value);
        }
    }
}
