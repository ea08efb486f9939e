using System;
using System.Runtime.InteropServices;

namespace Ps2Interpreter
{
    /// <summary>
    /// Static P/Invoke bindings to the native PS2 wrapper, plus managed helpers that turn native
    /// ANSI string pointers into .NET strings. Each handle obtained through get_* has a matching
    /// release_* call that takes the owning handle, and pam_destroy_instance ends the PAM instance.
    /// </summary>
    public class Wrapper
    {
        /// <summary>
        /// The DLL is resolved by name through the normal Windows DLL search order, so it must be
        /// found next to the executable or on the search path. Otherwise the first call throws
        /// DllNotFoundException. With the DllImport defaults, string arguments are marshalled as
        /// ANSI and bool results as 4-byte Win32 BOOL values, so the native exports must use those
        /// types.
        /// </summary>
        public const string wrapperPath = "ATVLIFTPS2Wrapper.dll";

        /// <summary>
        /// Create the instance of Ps2Interpreter.
        /// </summary>
        /// <param name="dllPath">path of the directory where the PS2 wrapper is </param>
        [DllImport(wrapperPath)]
        public static extern IntPtr pam_create_instance(string dllPath);

        /// <summary>
        /// Destroys the instance of Ps2Interpreter.
        /// </summary>
        /// <param name="pPam">PAM instance</param>
        /// <returns></returns>
        [DllImport(wrapperPath)]
        public static extern bool pam_destroy_instance(IntPtr pPam);

        /// <summary>
        /// Load up the device description : dictionary and mailbox.
        /// </summary>
        /// <param name="pPam">the PAM interface</param>
        /// <param name="file_buffer_">a pointer to a buffer containing CPF structure with LOADABLE files</param>
        /// <param name="buffer_size_">the size of the buffer</param>
        /// <returns>true if the device description has been correctly loaded</returns>
        [DllImport(wrapperPath)]
        public static extern bool load_device_description(IntPtr pPam, string file_buffer_, Int32 buffer_size_);

        /// <summary>
        /// Get the Ps2Interpreter Umas Mailbox interface. For internal use
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>the pointer to the IUmasMailbox interface</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_umas_mailbox(IntPtr pIPam);

        /// <summary>
        /// Releases the IUmasMb.
        /// </summary>
        /// <param name="pIPam">the pointer to the PAM interface</param>
        /// <param name="pUmasMb">the pointer to the IUmasMb interface</param>
        /// <returns> true for success</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_umas_mailbox(IntPtr pIPam, IntPtr pUmasMb);

        /// <summary>
        /// Get the Ps2Interpreter Dictionary interface. For internal use
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>the pointer to the IDictionary interface</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_dictionary(IntPtr pIPam);

        /// <summary>
        /// Releases the IDico.
        /// </summary>
        /// <param name="pIPam">the pointer to the PAM interface</param>
        /// <param name="pDico">the pointer to the IDico interface</param>
        /// <returns> true for success</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_dictionary(IntPtr pIPam, IntPtr pDico);

        /// <summary>
        /// Request for a back to factory setting
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool back_to_factory_settings(IntPtr pIPam);

        /// <summary>
        /// Disable the consistency check of the parameters
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool disable_consistency(IntPtr pIPam);

        /// <summary>
        /// Enable the consistency check of the parameters
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool enable_consistency(IntPtr pIPam);

        /// <summary>
        /// Witre a parameter at the given address
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="value_of_parameter">the value to write for the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool write_value(IntPtr pIPam, UInt16 value_of_parameter, UInt16 logical_address);

        /// <summary>
        /// Read a parameter value with its loaical address
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_value_of_parameter">get the value of the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool read_value(IntPtr pIPam, ref UInt16 out_value_of_parameter, UInt16 logical_address);

        /// <summary>
        /// Get the applicative function of a parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="internal_index">The index of the applicative function to which the parameter belong</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>the Ps2Interpreter instance interface to the applicative function to which the parameter belong</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_PM_applicative_function(IntPtr pIPam, ref Int32 internal_index, UInt16 logical_address);

        /// <summary>
        /// Releases the applicative function interface
        /// </summary>
        /// <param name="pIPam">the pointer to the PAM interface</param>
        /// <param name="pAppFct"> the pointer to the applicative function interface</param>
        /// <returns> true for success</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_PM_applicative_function(IntPtr pIPam, IntPtr pAppFct);

        /// <summary>
        /// Get the mnemonic of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <param name="sMnemo">the mnemonic of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_mnemonic(IntPtr pIPam, UInt16 logical_address, ref IntPtr sMnemo);

        /// <summary>
        /// Get the logical address of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_logical_address">the logical address of the parameter</param>
        /// <param name="in_mnemonic">the mnemonic of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_address(IntPtr pIPam, ref UInt16 out_logical_address, string in_mnemonic);

        /// <summary>
        /// Get the types of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_parameter_type">the parameter type</param>
        /// <param name="out_safety_type">the safety type</param>
        /// <param name="out_storage_type">the storage type</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_types(IntPtr pIPam, ref Int32 out_parameter_type, ref Int32 out_safety_type, ref Int32 out_storage_type, UInt16 logical_address);

        /// <summary>
        /// Get the min and max values of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="minimum">the min parameter value</param>
        /// <param name="maximum">the max parameter value</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_range(IntPtr pIPam, ref UInt16 minimum, ref UInt16 maximum, UInt16 logical_address);

        /// <summary>
        /// Get the list of possible values
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="number_of_values">the number of possible values of the list LIST_TYPE or MIXED_TYPE</param>
        /// <param name="values_buffer">the buffer of values</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_possible_list_values(IntPtr pIPam, ref Int32 number_of_values, ref IntPtr values_buffer, UInt16 logical_address);

        /// <summary>
        /// Release the buffer of values previously allocated by the function get_possible_list_values
        /// </summary>
        /// <param name="values_buffer">the buffer of values to release</param>
        [DllImport(wrapperPath)]
        public static extern void release_possible_list_values(ref IntPtr values_buffer);

        /// <summary>
        /// Get back the list of values controlled by the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="number_of_values">the number of values affected</param>
        /// <param name="values_buffer">the buffer of values</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_producer_affected_values(IntPtr pIPam, ref Int32 number_of_values, ref IntPtr values_buffer, UInt16 logical_address);

        /// <summary>
        /// Releases the buffer of values
        /// </summary>
        /// <param name="values_buffer">the buffer of values previously allocated by the function get_producer_affected_values</param>
        [DllImport(wrapperPath)]
        public static extern void release_producer_affected_values(ref IntPtr values_buffer);

        /// <summary>
        /// Get back producer defaut values of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param> 
        /// <param name="number_of_values">the number of default values</param>
        /// <param name="values_buffer">the buffer of values</param> 
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_producer_default_values(IntPtr pIPam, ref Int32 number_of_values, ref UInt16 values_buffer, UInt16 logical_address);

        /// <summary>
        /// Get the value assigned by the drive when receiving a FACTORY SETTINGS request sent by the tool
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="has_default_value">true if the parameter is associated to the factory setting else false</param>
        /// <param name="default_value">the factory setting value of the parameter if available</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_default_value(IntPtr pIPam, ref bool has_default_value, ref UInt16 default_value, UInt16 logical_address);

        /// <summary>
        /// Get a boolean regarding the parameter needs to be displayed
        /// <remarks> parameters that have been read by the drive are bydefault visible</remarks>
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_is_visible">true if the parameter needs to be displayed</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_visible(IntPtr pIPam, ref bool out_is_visible, UInt16 logical_address);

        /// <summary>
        /// Get a boolean regarding the parameter is protected
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_is_protected">true if the parameter is protected</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_protected(IntPtr pIPam, ref bool out_is_protected, UInt16 logical_address);

        /// <summary>
        /// Protect or not the parameterv
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="protect">to protect or not</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_protection(IntPtr pIPam, bool protect, UInt16 logical_address);

        /// <summary>
        /// Is the parameter known by the drive
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_is_known">true if the parameter is known by the drive</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_known_by_a_device(IntPtr pIPam, ref bool out_is_known, UInt16 logical_address);

        /// <summary>
        /// Get back the index of the standard Drivecom unit and multiplier value to apply on parameter value
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_unit_index">parameter unit index as defined in standard DriveCom (DSP 402)</param>
        /// <param name="out_unit_multiplier">multiplier value to apply on parameter value</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_unit_drivecom(IntPtr pIPam, ref UInt16 out_unit_index, ref Int16 out_unit_multiplier, UInt16 logical_address);

        /// <summary>
        /// Get the mnemonic of the unit if available
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <param name="sUnitMnemo">the mnemonic of the unit</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_unit_mnemonic(IntPtr pIPam, UInt16 logical_address, ref IntPtr sUnitMnemo);

        /// <summary>
        /// Get the number of representable decimals of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_number_of_decimals">number of reprensantable decimals of the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_decimals(IntPtr pIPam, ref Int32 out_number_of_decimals, UInt16 logical_address);

        /// <summary>
        /// Is the parameter values must be consider as signed
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_is_signed">true if parameter is a signed value else false</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_signed(IntPtr pIPam, ref bool out_is_signed, UInt16 logical_address);

        /// <summary>
        /// Get the number of possible list values
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_number_of_mnemonics">number of possible mnemonics for the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_list_mnemonics(IntPtr pIPam, ref Int32 out_number_of_mnemonics, UInt16 logical_address);

        /// <summary>
        /// Get one possible value of the list
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="index">index of the requested possible value</param> 
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <param name="sMnemo">mnemonic of the possible values identified by the index</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_one_list_mnemonic(IntPtr pIPam, Int32 index, UInt16 logical_address, ref IntPtr sMnemo);

        /// <summary>
        /// Get the number of possible mixed values of the parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_number_of_mnemonics">number of possible values of the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_mixed_mnemonics(IntPtr pIPam, ref Int32 out_number_of_mnemonics, UInt16 logical_address);

        /// <summary>
        /// Get one possible value of the mixed parameter
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="out_specific_value">specific value of the index</param>
        /// <param name="index">index of the specific value wanted</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <param name="sMnemo">mnemonic of the wanted value</param>
        /// <returns></returns>
        [DllImport(wrapperPath)]
        private static extern bool get_one_mixed_specific_value(IntPtr pIPam, ref UInt16 out_specific_value, Int32 index, UInt16 logical_address, ref IntPtr sMnemo);

        /// <summary>
        /// Get the gp_zone value
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <param name="eeprom_gp_zone_value">get back the GP ZONE value associated to the parameter</param>
        /// <param name="logical_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_eeprom_gp_zone_mask_value(IntPtr pIPam, ref UInt16 eeprom_gp_zone_value, UInt16 logical_address);

        /// <summary>
        /// Flush the errors of the communication with the drive
        /// </summary>
        /// <param name="pIPam">the Ps2Interpreter instance interface</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool flush_errors(IntPtr pIPam);

        /// <summary>
        /// Set the file identifiers
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <param name="type_">the file type</param>
        /// <param name="sub_type_">the file sub-type</param>
        /// <param name="version_">the file version</param>
        /// <param name="sub_version_">the file sub-version</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_file_identifiers(IntPtr pIUmasMb, byte type_, byte sub_type_, byte version_, byte sub_version_);

        /// <summary>
        /// Set the file size
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <param name="file_size_">the file size</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_file_size(IntPtr pIUmasMb, UInt16 file_size_);

        /// <summary>
        /// Get the file size
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <returns>file size</returns>
        [DllImport(wrapperPath)]
        public static extern UInt16 get_file_size(IntPtr pIUmasMb);

        /// <summary>
        /// Get the file buffer
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <returns>the pointer to the file buffer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_file_buffer(IntPtr pIUmasMb);

        /// <summary>
        /// Get the file from the drive
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <param name="recreated_">true if the file has been remotely recreated</param>
        /// <returns></returns>
        [DllImport(wrapperPath)]
        public static extern bool upload_file(IntPtr pIUmasMb, ref bool recreated_);

        /// <summary>
        /// Store the file previously created by the function create_device_description_file into the drive
        /// </summary>
        /// <param name="pIUmasMb">the pointer to the UMAS interface</param>
        /// <param name="analysed_">true if the file will be anlysed as soon a it will be download</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool download_file(IntPtr pIUmasMb, ref bool analysed_);

        /// <summary>
        /// Get the version of the dictionary
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <returns>version</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_version(IntPtr pIDico);

        /// <summary>
        /// Get the evolution index of the dictionary
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param> 
        /// <returns>evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_evolution_index(IntPtr pIDico);
        
        /// <summary>
        /// Get the evolution index of the dictionary for the PAM applicative functions since version 1.4 otherwise not used
        /// </summary>
        /// <remarks>since version 1.8 returns always 0</remarks>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <returns>PAM evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_PAM_evolution_index(IntPtr pIDico);

        /// <summary>
        /// Get the number of dictionary blocks
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <returns>number of dictionary blocks</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_number_of_blocks(IntPtr pIDico);

        /// <summary>
        /// Get one dictionary block
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="index">index of the dictionary block wanted</param>
        /// <returns>the pointer to the dictionary block interface identified by the index</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_a_block(IntPtr pIDico, byte index);

        /// <summary>
        /// Release a dictionary block
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="pIDicoBlockToRelease">the pointer to the dictionary block to release</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_block(IntPtr pIDico, IntPtr pIDicoBlockToRelease);

        /// <summary>
        /// Get the number of PAM applicative functions
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <returns>number of PAM applicative functions. If 0 there is no applicative functions available</returns>
        [DllImport(wrapperPath)]
        public static extern Int32 get_number_of_applicative_functions(IntPtr pIDico);
        
        /// <summary>
        /// Get one of the PAM applicative function
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="index">index of the applicative function</param>
        /// <returns>the pointer to the requested applicative function identified by the index</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_DIC_applicative_function(IntPtr pIDico, Int32 index);

        /// <summary>
        /// Release a PAM applicative function
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="pIAppFctToRelease">pointer to the PAM applicative function</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_DIC_applicative_function(IntPtr pIDico, IntPtr pIAppFctToRelease);

        /// <summary>
        /// Get the number of families
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <returns>number of families available in the current device</returns>
        [DllImport(wrapperPath)]
        public static extern Int32 get_number_of_families(IntPtr pIDico);
        
        /// <summary>
        /// Get a family
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="index">index of the family wanted</param> 
        /// <returns>the pointer to the requested family identified by the index</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_family(IntPtr pIDico, Int32 index);
        
        /// <summary>
        /// Release a family
        /// </summary>
        /// <param name="pIDico">the pointer to the dictionary interface</param>
        /// <param name="pIFamilyToRelease">pointer to the family to release</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_family(IntPtr pIDico, IntPtr pIFamilyToRelease);

        /// <summary>
        /// Get the family identifier
        /// </summary>
        /// <param name="pIFamily">the pointer to the family</param>
        /// <returns>family identifier</returns>
        [DllImport(wrapperPath)]
        public static extern UInt16 get_FAM_identifier(IntPtr pIFamily);

        /// <summary>
        /// Get the number of parameters for a given family
        /// </summary>
        /// <param name="pIFamily">the pointer to the family</param>
        /// <returns>the number of parameter for the corresponding family</returns>
        [DllImport(wrapperPath)]
        public static extern Int32 get_FAM_number_of_parameters(IntPtr pIFamily);
        
        /// <summary>
        /// Get the parameter logical address identified by its index
        /// </summary>
        /// <param name="pIFamily">the pointer to the family</param>
        /// <param name="out_parameter_address">logical address of the parameter</param>
        /// <param name="index">index of the wanted parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_FAM_parameter_address_by_index(IntPtr pIFamily, ref UInt16 out_parameter_address, Int32 index);
        
        /// <summary>
        /// Get a boolean regarding the parameter is belonging to the family
        /// </summary>
        /// <param name="pIFamily">the pointer to the family</param>
        /// <param name="parameter_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool know_FAM_a_parameter(IntPtr pIFamily, UInt16 parameter_address);

        /// <summary>
        /// Get the name of the PAM applicative function
        /// </summary>
        /// <param name="pIAppFct">the pointer to the PAM applicative function</param>
        /// <param name="sName">the name of the applicative function</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_name(IntPtr pIAppFct, ref IntPtr sName);

        /// <summary>
        /// Get the identifier of the PAM applicative function
        /// </summary>
        /// <param name="pIAppFct">the pointer to the PAM applicative function</param>
        /// <returns>identifier of the PAM applicative function</returns>
        [DllImport(wrapperPath)]
        public static extern UInt16 get_APF_identifier(IntPtr pIAppFct);
        
        /// <summary>
        /// Get the number of parameters of the PAM applicative function
        /// </summary>
        /// <param name="pIAppFct">the pointer to the PAM applicative function</param>
        /// <returns>Get the number of parameters belonging to the PAM applicative function</returns>
        [DllImport(wrapperPath)]
        public static extern Int32 get_APF_number_of_parameters(IntPtr pIAppFct);
        
        /// <summary>
        /// Get the parameter logical address identified by its index
        /// </summary>
        /// <remarks>This method is the prefferred way to get the parameter address as its is possible to have several instance of the same application function. The get_address is generic without possibility of specifiying application function instance number.
        ///If there is 2 application functions imported in the PAM without HMI applicative function, the first application function instance is always the drive local reference</remarks>
        /// <param name="pIAppFct">the pointer to the parameter</param>
        /// <param name="out_parameter_address">get the logical address of the parameter</param>
        /// <param name="index">the index of the wanted parameter</param> 
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_APF_parameter_address_by_index(IntPtr pIAppFct, ref UInt16 out_parameter_address, Int32 index);

        /// <summary>
        /// Get a boolean regarding the parameter is belonging to the PAM applicative function
        /// </summary>
        /// <param name="pIAppFct">the pointer to the PAM applicative function</param>
        /// <param name="parameter_address">the logical address of the parameter</param>
        /// <returns>true for success otherwise false</returns>
        [DllImport(wrapperPath)]
        public static extern bool know_APF_a_parameter(IntPtr pIAppFct, UInt16 parameter_address);

        /// <summary>
        /// Get the evolution index of a dictionary block
        /// </summary>
        /// <param name="pIDicoBlock">the pointer to the dictionary block</param>
        /// <returns>the evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_DB_evolution_index(IntPtr pIDicoBlock);

        /// <summary>
        /// Get the number of parameters of a dictionary block
        /// </summary>
        /// <param name="pIDicoBlock">the pointer to the dictionary block</param>
        /// <returns>the number of parameters of the dictionary block</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_DB_number_of_parameters(IntPtr pIDicoBlock);

        /// <summary>
        /// Get the limit Address of block, which is the first parameter of the block.
        /// </summary>
        /// <param name="pIDicoBlock">the pointer to the dictionary block</param>
        /// <returns>the first parameter address</returns>
        [DllImport(wrapperPath)]
        public static extern UInt16 get_first_parameter_logical_address(IntPtr pIDicoBlock);

        /// <summary>
        /// Obtain the value of the mnemonic : ie : the string
        /// </summary>
        /// <param name="pIPam"></param>
        /// <param name="logical_address"></param>
        /// <returns></returns>
        public static string get_mnemonic(IntPtr pIPam, UInt16 logical_address)
        {
            // Returns an empty string, never null, when the native side leaves the pointer unset.
            // The native call's bool result is not checked, so a failure can only be seen as an
            // empty string.
            string sMnemo = "";
            // The pointer starts at IntPtr.Zero because it is passed by ref. If the native code
            // does not write it, the null check below still sees zero instead of a stale value.
            IntPtr value = IntPtr.Zero;


            Wrapper.get_mnemonic(pIPam, logical_address, ref value);
            if (value != IntPtr.Zero)
            {
                // This copies the characters up to the terminating null into a managed string. The
                // native buffer is not freed here, so its lifetime stays with the native library.
                sMnemo = Marshal.PtrToStringAnsi(value);
            }

            return sMnemo;
        }

        /// <summary>
        /// Same pattern as get_mnemonic: an empty string when no unit mnemonic is returned, and the
        /// bool result is ignored.
        /// </summary>
        public static string get_unit_mnemonic(IntPtr pIPam, UInt16 logical_address)
        {
            string sUnitMnemo = "";
            IntPtr value = IntPtr.Zero;


            // This resolves to the private extern overload because of the extra ref IntPtr
            // argument, not to this public method. Removing that argument would make the call
            // recurse.
            Wrapper.get_unit_mnemonic(pIPam, logical_address, ref value);
            if (value != IntPtr.Zero)
            {
                sUnitMnemo = Marshal.PtrToStringAnsi(value);
            }

            return sUnitMnemo;
        }

        /// <summary>
        /// The index is passed unchanged to the native side. No bounds check against
        /// get_number_of_list_mnemonics is made here, and an unknown index shows up as an empty
        /// string only if the pointer stays zero.
        /// </summary>
        public static string get_one_list_mnemonic(IntPtr pIPam, Int32 index, UInt16 logical_address)
        {
            string sMnemo = "";
            IntPtr value = IntPtr.Zero;


            Wrapper.get_one_list_mnemonic(pIPam, index, logical_address, ref value);
            if (value != IntPtr.Zero)
            {
                sMnemo = Marshal.PtrToStringAnsi(value);
            }

            return sMnemo;
        }

        /// <summary>
        /// out_specific_value is written by the native call whatever the mnemonic result is, so its
        /// value is kept even when the returned string is empty.
        /// </summary>
        public static string get_one_mixed_specific_value(IntPtr pIPam, ref UInt16 out_specific_value, Int32 index, UInt16 logical_address)
        {
            string sMnemo = "";
            IntPtr value = IntPtr.Zero;

            // The bool result is discarded. A failed call leaves out_specific_value holding
            // whatever the caller passed in, so callers should not take it as valid on an empty
            // mnemonic.
            Wrapper.get_one_mixed_specific_value(pIPam, ref out_specific_value, index, logical_address, ref value);
            if (value != IntPtr.Zero)
            {
                sMnemo = Marshal.PtrToStringAnsi(value);
            }

            return sMnemo;
        }

        /// <summary>
        /// The name of an applicative function handle. Returns an empty string when the native side
        /// returns no pointer.
        /// </summary>
        public static string get_name(IntPtr pIAppFct)
        {
            string sName = "";
            IntPtr value = IntPtr.Zero;


            // pIAppFct must be a handle from get_DIC_applicative_function or
            // get_PM_applicative_function that has not yet been released.
            Wrapper.get_name(pIAppFct, ref value);
            if (value != IntPtr.Zero)
            {
                sName = Marshal.PtrToStringAnsi(value);
            }

            return sName;
        }
    }
}
