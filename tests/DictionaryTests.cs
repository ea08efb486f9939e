/*
 * Checks the dictionary view of the loaded test description: its header numbers, its two blocks,
 * its two families and its single applicative function. It also checks how each kind of handle is
 * released. Handles come from get_dictionary and are released back to the object that gave them. A
 * release given a handle of another kind is expected to return false.
 */
using System;
using Xunit;

namespace Ps2Interpreter.Tests
{
    public class DictionaryTests : DeviceTest
    {
        [Fact]
        public void BrowsesTheDictionaryAndItsBlocks()
        {
            // Before any load the instance has no dictionary, so the handle is zero.
            Assert.Equal(IntPtr.Zero, Wrapper.get_dictionary(pam));
            Load(Description);
            IntPtr dico = Wrapper.get_dictionary(pam);

            // The three numbers match the description's dictionary line, 2 5 1, in the same order.
            Assert.Equal((2, 5, 1), (Wrapper.get_version(dico), Wrapper.get_evolution_index(dico), Wrapper.get_PAM_evolution_index(dico)));
            Assert.Equal(2, Wrapper.get_number_of_blocks(dico));
            IntPtr first = Wrapper.get_a_block(dico, 0);
            IntPtr second = Wrapper.get_a_block(dico, 1);
            // The expected counts, 3 and 1, match the param lines at 0x0100 to 0x0102 and at
            // 0x0200. The evolution indexes come from the block lines.
            Assert.Equal((0x0100, 3, 3), (Wrapper.get_first_parameter_logical_address(first), Wrapper.get_DB_evolution_index(first), Wrapper.get_DB_number_of_parameters(first)));
            Assert.Equal((0x0200, 4, 1), (Wrapper.get_first_parameter_logical_address(second), Wrapper.get_DB_evolution_index(second), Wrapper.get_DB_number_of_parameters(second)));
            // Index 2 is one past the last block, and the expected result is a zero handle.
            Assert.Equal(IntPtr.Zero, Wrapper.get_a_block(dico, 2));
            Assert.True(Wrapper.release_block(dico, first));
            // Passing the dictionary handle where a block is expected must be refused.
            Assert.False(Wrapper.release_block(dico, dico));
            Assert.True(Wrapper.release_dictionary(pam, dico));
        }

        [Fact]
        public void BrowsesTheFamilies()
        {
            UInt16 address = 0;
            Load(Description);
            IntPtr dico = Wrapper.get_dictionary(pam);

            Assert.Equal(2, Wrapper.get_number_of_families(dico));
            IntPtr family = Wrapper.get_family(dico, 0);
            Assert.Equal(1, Wrapper.get_FAM_identifier(family));
            Assert.Equal(2, Wrapper.get_FAM_number_of_parameters(family));
            // Indexes are zero-based: family 1 lists SPD then MODE, so index 1 is 0x0101, and
            // index 2 is past its two members.
            Assert.True(Wrapper.get_FAM_parameter_address_by_index(family, ref address, 1));
            Assert.Equal(0x0101, address);
            Assert.False(Wrapper.get_FAM_parameter_address_by_index(family, ref address, 2));
            Assert.True(Wrapper.know_FAM_a_parameter(family, 0x0100));
            Assert.False(Wrapper.know_FAM_a_parameter(family, 0x0102));
            Assert.Equal(IntPtr.Zero, Wrapper.get_family(dico, 2));
            Assert.True(Wrapper.release_family(dico, family));
            Assert.False(Wrapper.release_family(dico, Wrapper.get_DIC_applicative_function(dico, 0)));

            // A family naming B, for which there is no param line, makes the whole load fail.
            Assert.False(Load("param 1 A\nfamily 1 A B"));
        }

        [Fact]
        public void BrowsesTheApplicativeFunctions()
        {
            UInt16 address = 0;
            Int32 index = -1;
            Load(Description);
            IntPtr dico = Wrapper.get_dictionary(pam);

            Assert.Equal(1, Wrapper.get_number_of_applicative_functions(dico));
            IntPtr motor = Wrapper.get_DIC_applicative_function(dico, 0);
            Assert.Equal("Motor", Wrapper.get_name(motor));
            Assert.Equal(7, Wrapper.get_APF_identifier(motor));
            Assert.Equal(2, Wrapper.get_APF_number_of_parameters(motor));
            // Motor lists SPD and LIM, so index 1 is LIM at 0x0102 and MODE is not a member.
            Assert.True(Wrapper.get_APF_parameter_address_by_index(motor, ref address, 1));
            Assert.Equal(0x0102, address);
            Assert.True(Wrapper.know_APF_a_parameter(motor, 0x0100));
            Assert.False(Wrapper.know_APF_a_parameter(motor, 0x0101));

            // A lookup by address gives the same handle as the dictionary and sets index to the
            // function's position, 0. For 0x0101, which no function lists, the handle is zero and
            // index keeps its -1 preset.
            Assert.Equal(motor, Wrapper.get_PM_applicative_function(pam, ref index, 0x0102));
            Assert.Equal(0, index);
            index = -1;
            Assert.Equal(IntPtr.Zero, Wrapper.get_PM_applicative_function(pam, ref index, 0x0101));
            Assert.Equal(-1, index);
            // The same handle is released once through the instance and once through the
            // dictionary, and both calls are expected to succeed.
            Assert.True(Wrapper.release_PM_applicative_function(pam, motor));
            Assert.True(Wrapper.release_DIC_applicative_function(dico, motor));
            Assert.False(Wrapper.release_DIC_applicative_function(dico, Wrapper.get_family(dico, 0)));
        }
    }
}
