/*
 * Reads device.txt from the program's directory and loads it into a new wrapper instance. If the
 * load fails it destroys the instance and stops; otherwise it walks every family of the
 * dictionary. For each parameter address in a family, Describe gathers the attributes through
 * per-address queries and Print writes them as one line. It then looks up FRQ by mnemonic, writes
 * -250 and reads it back, and tries a write of 6000. The instance handle is shared by every call
 * and is destroyed last; family and dictionary handles are released before that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Ps2Interpreter.Example
{
    /// <summary>
    /// Loads the description that ships beside the program, prints each parameter of its families,
    /// then writes and reads back one value.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            string description = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "device.txt"));
            IntPtr pam = Wrapper.pam_create_instance(AppContext.BaseDirectory);
            // The length passed is the string's character count. On failure the instance is
            // destroyed before returning, so the handle does not outlive Main on either path.
            if (!Wrapper.load_device_description(pam, description, description.Length))
            {
                Console.WriteLine("The device description could not be loaded.");
                Wrapper.pam_destroy_instance(pam);
                return;
            }

            IntPtr dico = Wrapper.get_dictionary(pam);
            // The loop bound is re-queried through the wrapper on each pass. Each family handle is
            // released after its parameters are printed, and the dictionary handle after all
            // families.
            for (Int32 f = 0; f < Wrapper.get_number_of_families(dico); f++)
            {
                IntPtr family = Wrapper.get_family(dico, f);
                Console.WriteLine("Family " + Wrapper.get_FAM_identifier(family));
                for (Int32 i = 0; i < Wrapper.get_FAM_number_of_parameters(family); i++)
                {
                    UInt16 address = 0;
                    // The address comes back through the ref argument, for zero-based index i
                    // within the family.
                    Wrapper.get_FAM_parameter_address_by_index(family, ref address, i);
                    Print(Describe(pam, address));
                }
                Wrapper.release_family(dico, family);
            }
            Wrapper.release_dictionary(pam, dico);

            UInt16 frq = 0, value = 0;
            Wrapper.get_address(pam, ref frq, "FRQ");
            // Values cross the wrapper as UInt16, so a negative value travels as its
            // two's-complement pattern: -250 becomes 0xFF06 (65286), and casting the read-back to
            // Int16 restores -250.
            Wrapper.write_value(pam, unchecked((UInt16)(-250)), frq);
            Wrapper.read_value(pam, ref value, frq);
            Console.WriteLine("FRQ written -250, read back " + (Int16)value);
            // The result of this write is judged only by its boolean return; a false return is
            // reported as out of range.
            if (!Wrapper.write_value(pam, 6000, frq))
            {
                Console.WriteLine("FRQ 6000 refused: out of range");
            }

            Wrapper.pam_destroy_instance(pam);
        }

        /// <summary>
        /// Fills a Parameter for one address by calling each query in turn into local ref
        /// variables, then converting them. Results of the queries are not checked, so a failed
        /// query leaves its variable at its initial zero or false.
        /// </summary>
        private static Parameter Describe(IntPtr pam, UInt16 address)
        {
            Int32 type = 0, safety = 0, storage = 0, decimals = 0, count = 0;
            UInt16 min = 0, max = 0, defaultValue = 0, zone = 0, value = 0;
            bool hasDefault = false, signed = false, visible = false, isProtected = false;

            Wrapper.get_types(pam, ref type, ref safety, ref storage, address);
            Wrapper.get_range(pam, ref min, ref max, address);
            Wrapper.get_default_value(pam, ref hasDefault, ref defaultValue, address);
            Wrapper.is_signed(pam, ref signed, address);
            Wrapper.get_number_of_decimals(pam, ref decimals, address);
            Wrapper.is_visible(pam, ref visible, address);
            Wrapper.is_protected(pam, ref isProtected, address);
            Wrapper.get_eeprom_gp_zone_mask_value(pam, ref zone, address);
            Wrapper.read_value(pam, ref value, address);

            // Sign-extends raw values only for signed parameters: 0xFF9C becomes -100 when signed
            // is true and stays 65436 when it is false. The lambda captures signed, so is_signed
            // must run before extend is first called.
            Func<UInt16, int> extend = raw => signed ? (Int16)raw : raw;
            Parameter parameter = new Parameter
            {
                LogicalAddress = address,
                Mnemo = Wrapper.get_mnemonic(pam, address),
                Type = (Parameter.enumType)type,
                SafetyType = (Parameter.enumSafetyType)safety,
                StorageType = (Parameter.enumStorageType)storage,
                IsSigned = signed,
                MinValue = extend(min),
                MaxValue = extend(max),
                DefaultValue = extend(defaultValue),
                CurrentValue = extend(value),
                UnitName = Wrapper.get_unit_mnemonic(pam, address),
                NbDecimal = (uint)decimals,
                IsVisible = visible,
                IsProtected = isProtected,
                EEPROMGetZoneValue = (Parameter.enumEEPROMGPZoneType)zone
            };

            if (parameter.Type == Parameter.enumType.LIST_TYPE)
            {
                IntPtr values = IntPtr.Zero;
                Wrapper.get_possible_list_values(pam, ref count, ref values, address);
                short[] raw = new short[count];
                // The wrapper-owned array of count shorts is copied into managed memory before the
                // release call hands the pointer back.
                Marshal.Copy(values, raw, 0, count);
                Wrapper.release_possible_list_values(ref values);
                parameter.PossibleValues = new Dictionary<int, string>();
                for (Int32 i = 0; i < count; i++)
                {
                    // Each value is keyed to the mnemonic at the same index. The indexer
                    // overwrites on a repeated key instead of throwing.
                    parameter.PossibleValues[extend((UInt16)raw[i])] = Wrapper.get_one_list_mnemonic(pam, i, address);
                }
            }
            else if (parameter.Type == Parameter.enumType.MIXED_TYPE)
            {
                Wrapper.get_number_of_mixed_mnemonics(pam, ref count, address);
                parameter.PossibleValues = new Dictionary<int, string>();
                for (Int32 i = 0; i < count; i++)
                {
                    UInt16 specific = 0;
                    // Each call returns the mnemonic and fills the entry's raw value, which is
                    // then sign-extended as the key.
                    string mnemonic = Wrapper.get_one_mixed_specific_value(pam, ref specific, i, address);
                    parameter.PossibleValues[extend(specific)] = mnemonic;
                }
            }
            return parameter;
        }

        /// <summary>
        /// Writes one parameter per line: the address as four hex digits, the mnemonic left-aligned
        /// in five characters, then types, range, default and current value. Unit and decimals
        /// appear only when the unit name is non-empty. Possible values appear only when
        /// PossibleValues is non-null, which Describe sets for list and mixed types.
        /// </summary>
        private static void Print(Parameter p)
        {
            string line = string.Format("  0x{0:X4} {1,-5} {2} {3} {4} range {5}..{6} default {7} value {8}",
                p.LogicalAddress, p.Mnemo, p.Type, p.SafetyType, p.StorageType, p.MinValue, p.MaxValue, p.DefaultValue, p.CurrentValue);
            if (p.UnitName != "")
            {
                line += string.Format(" {0} ({1} decimals)", p.UnitName, p.NbDecimal);
            }
            if (p.PossibleValues != null)
            {
                foreach (KeyValuePair<int, string> possible in p.PossibleValues)
                {
                    line += " " + possible.Key + "=" + possible.Value;
                }
            }
            // signed and protected print only when true, and hidden prints when IsVisible is
            // false.
            Console.WriteLine(line + " zone " + p.EEPROMGetZoneValue + (p.IsSigned ? " signed" : "") + (p.IsVisible ? "" : " hidden") + (p.IsProtected ? " protected" : ""));
        }
    }
}
