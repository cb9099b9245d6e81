/*
 * Checks the game's text formats. It covers Atom parsing of quoted values and nested blocks,
 * culture-independent numbers in Atom, AtomStrict and the settings file, and AtomStrict writing
 * and key lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using SmashBox;
using Xunit;

namespace SmashBox.Tests
{
    /// <summary>
    /// The game's text formats, as levels, content data and settings are read and written.
    /// </summary>
    [Collection("Core")]
    public class DataTests
    {
        public DataTests(CoreFixture fixture)
        {
        }

        [Fact]
        public void QuotedValuesAndBlocksAreReadWhole()
        {
            // The quoted name stays one value. The author mixes a bare word with a quoted pair,
            // and Level.Text joins the words back with single spaces.
            Level level = new Level(Atom.Parse("name: \"Two Words\"\nauthor: made by \"the factory\"\nwidth: 424"));
            Assert.Equal("Two Words", level.name);
            Assert.Equal("made by the factory", level.author);

            // A block of one child keeps it by name, and an empty key that ends a block leaves the
            // next, shallower line outside.
            Atom atom = Atom.Parse("font:\n\twidth: 6\nsky:\n\theight: 8\n\tspacing:\ntop: 4");
            Assert.Equal(6, (int)atom["font"]["width"]);
            Assert.Equal(new[] { "height", "spacing" }, atom["sky"].List.ConvertAll(a => a.name));
            Assert.Equal(4, (int)atom["top"]);
        }

        [Fact]
        public void NumbersAreReadAndWrittenWithADotInACommaCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A culture with comma decimals and dot grouping makes any parse or write that
            // followed the current culture give the wrong number for "0.25".
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = comma;
                Assert.Equal(0.25, (double)Atom.Parse("parallax: 0.25"));
                Assert.Equal(0.5, (double)AtomStrict.Parse("x: 0.5")["x"]);

                // Saving 0.75 and then setting 1 before Load proves the value read back came from
                // the file.
                Settings.sound = 0.75;
                Settings.Save();
                Settings.sound = 1;
                Settings.Load();
                Assert.Equal(0.75, Settings.sound);
            }
            finally
            {
                // Restores the culture and saves sound 1 again, so the settings file does not keep
                // 0.75 for later tests.
                CultureInfo.CurrentCulture = culture;
                Settings.sound = 1;
                Settings.Save();
            }
        }

        [Fact]
        public void TheStrictFormatWritesAnyAtomAndSearchesPastLists()
        {
            // An empty child list writes as an empty string.
            Assert.Equal("", new AtomStrict() { value = new List<AtomStrict>() }.Data());
            Assert.Equal("ab", new AtomStrict("ab").Data());
            AtomStrict atom = AtomStrict.Parse("pieces: [1, 2]\nbottom");
            // Has must still find "bottom" after a key whose value is a list.
            Assert.True(atom.Has("bottom"));
        }
    }
}
