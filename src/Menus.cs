/*
 * Holds the game's menu screens as fixed data: four public static dictionaries, named for the
 * editor, testing, main and pause screens, each map a string key to a Menu whose stamps list gives
 * that screen's entries in order. Entries are Stamp subclasses set up with object initializers,
 * and which fields each one sets depends on its type. A TextStamp's action string either equals a
 * key in one of these dictionaries, such as "editor help" or "root", or is a command string like
 * "edit save" or "superquit" that names no menu here. There are no methods; the dictionaries are
 * built once, before the class is first used, and every caller then shares the same Menu and Stamp
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SmashBox
{
    /// <summary>
    /// Has no members besides the four dictionaries, so it is only a container of data. Static
    /// field initializers run in textual order before the class is first used. A duplicate key
    /// inside any one initializer makes Dictionary.Add throw ArgumentException during that step,
    /// which surfaces as a TypeInitializationException and leaves every field of the class unusable
    /// for the rest of the run.
    /// </summary>
    public class Menus
    {
        /// <summary>
        /// Keys here are plain strings compared by the default ordinal, case-sensitive comparer, so
        /// a key must match exactly: "editor save" finds the save screen, while "Editor Save" or
        /// "editor  save" with two spaces does not. Several action strings in this dictionary are
        /// spelled exactly as its keys ("editor", "editor open", "editor save", "editor help").
        /// Renaming a key therefore means updating every action string that repeats it.
        /// </summary>
        public static Dictionary<string, Menu> Editor = new Dictionary<string, Menu>()
        {
            {
                "editor",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // The actions use two prefixes. The "editor ..." strings ("editor
                            // save", "editor open", "editor help") are exactly the keys of sibling
                            // screens in this dictionary. The "edit ..." strings ("edit continue",
                            // "edit test", "edit new", "edit quit") match no key in any dictionary
                            // in this class. The stamps list is the only place the sequence of
                            // entries is recorded, so insert new entries at the position they
                            // should hold.
                            name = "Edit",
                            description = "keep on creating",
                            action = "edit continue"
                        },
                        new TextStamp()
                        {
                            name = "Test",
                            description = "try it out",
                            action = "edit test"
                        },
                        new TextStamp()
                        {
                            name = "Save",
                            description = "save your work",
                            action = "editor save"
                        },
                        new TextStamp()
                        {
                            name = "Open",
                            description = "make it better",
                            action = "editor open"
                        },
                        new TextStamp()
                        {
                            name = "New",
                            description = "start from scratch",
                            action = "edit new"
                        },
                        new TextStamp()
                        {
                            name = "Help",
                            description = "i have no idea what i'm doing",
                            action = "editor help"
                        },
                        new TextStamp()
                        {
                            name = "Title",
                            description = "clock out",
                            action = "edit quit"
                        }
                    }
                }
            },
            {
                "editor unsaved",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Back uses the key "editor" instead of the "back" action used
                            // elsewhere, naming the editor's top screen directly. Save and Discard
                            // use "edit quitsave" and "edit superquit", which are not keys in any
                            // dictionary here. "superquit" also appears bare on the quit screen in
                            // Main.
                            name = "Save",
                            description = "don't lose your work",
                            action = "edit quitsave"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "finishing touches",
                            action = "editor"
                        },
                        new TextStamp()
                        {
                            name = "Discard",
                            description = "wasn't that great anyway",
                            action = "edit superquit"
                        }
                    }
                }
            },
            {
                "editor open",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Holds the same three entries, with the same actions, as the "open
                            // level" screen in Main. Each dictionary literal builds its own stamp
                            // objects, so editing one screen does not change the other. The
                            // CustomLevelStamp sets only a name and the action "edit" and gives no
                            // description, unlike the TextStamp entries around it.
                            name = "From A File",
                            description = "on your computer",
                            action = "editor openfromfile"
                        },
                        new CustomLevelStamp()
                        {
                            name = "Levels",
                            action = "edit"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "some other time",
                            action = "back"
                        }
                    }
                }
            },
            {
                "editor save",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextInputStamp()
                        {
                            // The two TextInputStamp entries carry a name and description but no
                            // action, so only Save ("edit save") and Back have actions on this
                            // screen. Back uses the key "editor" rather than "back". This Menu is
                            // created once and kept in a static field, so any state kept on these
                            // stamp objects belongs to the one shared instance reached through the
                            // "editor save" key, not to a fresh copy per visit.
                            name = "Name",
                            description = "level name"
                        },
                        new TextInputStamp()
                        {
                            name = "Author",
                            description = "level author"
                        },
                        new TextStamp()
                        {
                            name = "Save",
                            description = "make history",
                            action = "edit save"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "one more thing",
                            action = "editor"
                        }
                    }
                }
            },
            {
                "editor help",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Every entry except the last has an empty action string, and only the
                            // final Back entry has the action "back". Each name is an editor
                            // action and its description names the controller input for it:
                            // triggers, shoulders, face buttons, stick clicks or D-pad. Nothing
                            // here is derived from input handling, so if a binding changes, this
                            // text has to be edited by hand.
                            name = "Move",
                            description = "the Triggers will do this",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Boxes",
                            description = "Left Shoulder chooses them",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Items",
                            description = "Right Shoulder chooses them",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Paint",
                            description = "A puts things down",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Erase",
                            description = "B cleans up mistakes",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Copy",
                            description = "Y will clone things",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Precision",
                            description = "holding X increases it",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "End",
                            description = "Right Stick Click sets it",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Player",
                            description = "Left Stick Click places him",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Triggers",
                            description = "D Left and Right change them",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Ground",
                            description = "D Up and Down moves it",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Test",
                            description = "quick test with Back",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "yeah i get it",
                            action = "back"
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Keys and most actions here carry a "test" prefix. The Options entry of "test pause" has
        /// the action "test options", which is also the key of the other screen in this dictionary,
        /// so renaming one requires renaming the other.
        /// </summary>
        public static Dictionary<string, Menu> Testing = new Dictionary<string, Menu>()
        {
            {
                "test pause",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Edit uses "test quit" and Continue uses "test continue", and neither
                            // is a key in any dictionary here. Options uses "test options", the
                            // key defined just below. Unlike most screens in this class, this one
                            // has no Back entry.
                            name = "Edit",
                            description = "back to work",
                            action = "test quit"
                        },
                        new TextStamp()
                        {
                            name = "Continue",
                            description = "testing",
                            action = "test continue"
                        },
                        new TextStamp()
                        {
                            name = "Restart",
                            description = "once more from the top",
                            action = "test restart"
                        },
                        new TextStamp()
                        {
                            name = "Options",
                            description = "something's not quite right",
                            action = "test options"
                        }
                    }
                }
            },
            {
                "test options",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new SliderStamp()
                        {
                            // Sound and Music are SliderStamp entries that set only a name, and
                            // each OptionStamp lists exactly two choices in list order, e.g. index
                            // 0 "On" and index 1 "Off". This screen leaves out the Info option
                            // that the "tune" and "game options" screens carry. The three settings
                            // screens are separate literals, so adding a setting means editing
                            // each of them.
                            name = "Sound"
                        },
                        new SliderStamp()
                        {
                            name = "Music"
                        },
                        new OptionStamp()
                        {
                            name = "Grid",
                            options = new List<String>() { "On", "Off" }
                        },
                        new OptionStamp()
                        {
                            name = "Display",
                            options = new List<String>() { "Fullscreen", "Window" }
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "done fiddling",
                            action = "back"
                        }
                    }
                }
            }
        };

        /// <summary>
        /// "root" is the title screen. Most keys here also appear as actions within this same
        /// dictionary: root's Play is "play", Make is "make", Fame is "credits", and the quit
        /// screen's Endure is "root". Keys and those actions must stay spelled identically, because
        /// a string with a typo is still accepted and no error is raised when the class is built.
        /// </summary>
        public static Dictionary<string, Menu> Main = new Dictionary<string, Menu>()
        {
            {
                "root",
                new Menu()
                {
                    stamps = new List<Stamp>() 
                    { 
                        new TextStamp()
                        {
                            // Every action on this screen equals a key in this dictionary. The
                            // Fame entry's action is "credits", the key of the credits screen, not
                            // its displayed name. Quit's action is "quit", the key of the
                            // confirmation screen, rather than a bare command like "superquit".
                            name = "Play",
                            description = "challenge yourself",
                            action = "play"
                        },
                        new TextStamp()
                        {
                            name = "Make",
                            description = "challenge others",
                            action = "make"
                        },
                        new TextStamp()
                        {
                            name = "Tune",
                            description = "make a difference",
                            action = "tune"
                        },
                        new TextStamp()
                        {
                            name = "Fame",
                            description = "find those responsible",
                            action = "credits"
                        },
                        new TextStamp()
                        {
                            name = "Quit",
                            description = "chicken out",
                            action = "quit"
                        }
                    }
                }
            },
            {
                "play",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Continue is the only stamp in this class with a condition, set to
                            // "played". Nothing in this class evaluates it; here it is just a
                            // string attached to the stamp. Continue and Custom use the keys "pick
                            // level" and "pick custom", while Normal and Hardcore use "start
                            // normal" and "start hardcore", which match no key.
                            name = "Continue",
                            description = "from where you left off",
                            action = "pick level",
                            condition = "played"
                        },
                        new TextStamp()
                        {
                            name = "Normal",
                            description = "a new beginning",
                            action = "start normal"
                        },
                        new TextStamp()
                        {
                            name = "Hardcore",
                            description = "you only live once",
                            action = "start hardcore"
                        },
                        new TextStamp()
                        {
                            name = "Custom",
                            description = "the best levels of all",
                            action = "pick custom"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "not now",
                            action = "back"
                        }
                    }
                }
            },
            {
                "pick level",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new CustomLevelStamp()
                        {
                            // Pairs a CustomLevelStamp with Back. The level-list stamp's action is
                            // "game" here, "custom" in "pick custom" and "edit" on both open
                            // screens. The same stamp type is reused in each place, and only the
                            // action string tells the uses apart.
                            name = "Levels",
                            action = "game"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "i'll be it",
                            action = "back"
                        }
                    }
                }
            },
            {
                "pick custom",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new CustomLevelStamp()
                        {
                            // Matches "pick level" except that the stamp's action is "custom";
                            // both Back entries share the same description text.
                            name = "Levels",
                            action = "custom"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "i'll be it",
                            action = "back"
                        }
                    }
                }
            },
            {
                "make",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    { 
                        new TextStamp()
                        {
                            // New uses "start editor", which is not a key here. Existing uses
                            // "open level", the key of the chooser defined further down in this
                            // dictionary. The order of keys inside the initializer does not matter
                            // for lookup, so a screen can be referenced before it is written.
                            name = "New",
                            description = "do it yourself",
                            action = "start editor"
                        },
                        new TextStamp()
                        {
                            name = "Existing",
                            description = "add some polish",
                            action = "open level"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "maybe later",
                            action = "back"
                        }
                    }
                }
            },
            {
                "credits",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    { 
                        new TextStamp()
                        {
                            // Credit lines set a name and description but no action. The help and
                            // stat screens instead set action explicitly to an empty string, so
                            // these entries keep whatever default the stamp class gives that
                            // field. Only the final Back entry has an action.
                            name = "Quiet Pine Studio",
                            description = "www.quietpine.example"
                        },
                        new TextStamp()
                        {
                            name = "Alex Morgan",
                            description = "technomancer, nitpicker"
                        },
                        new TextStamp()
                        {
                            name = "Riley Hayes",
                            description = "pixel wizard"

                        },
                        new TextStamp()
                        {
                            name = "Casey Dunn",
                            description = "chief tormentor"

                        },
                        new TextStamp()
                        {
                            name = "Jordan Reed",
                            description = "cacophonist"

                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "less names, more games",
                            action = "back"
                        }
                    }
                }
            },
            {
                "open level",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Duplicates "editor open" in the Editor dictionary. Its From A File
                            // entry also uses "editor openfromfile", an "editor" prefixed action,
                            // even though this screen lives in Main. That string is not a key in
                            // either dictionary.
                            name = "From A File",
                            description = "on your computer",
                            action = "editor openfromfile"
                        },
                        new CustomLevelStamp()
                        {
                            name = "Levels",
                            action = "edit"
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "some other time",
                            action = "back"
                        }
                    }
                }
            },
            {
                "tune",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new SliderStamp()
                        {
                            // Has the same settings as "game options" in Pause: two sliders, then
                            // the Grid, Info and Display options and a Back entry. Each screen
                            // owns separate objects, so state held on this Sound slider is not
                            // seen by the other screen's slider. In each option list, index 0 is
                            // "On" or "Fullscreen" and index 1 is "Off" or "Window".
                            name = "Sound"
                        },
                        new SliderStamp()
                        {
                            name = "Music"
                        },
                        new OptionStamp()
                        {
                            name = "Grid",
                            options = new List<String>() { "On", "Off" }
                        },
                        new OptionStamp()
                        {
                            name = "Info",
                            options = new List<String>() { "On", "Off" }
                        },
                        new OptionStamp()
                        {
                            name = "Display",
                            options = new List<String>() { "Fullscreen", "Window" }
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "time to play",
                            action = "back"
                        }
                    }
                }
            },
            {
                "stat",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Every entry here sets an empty action except the last, Back, which
                            // has "back". The first nine rows, all starting "Time", share the same
                            // description string. The count rows after them leave the description
                            // empty.
                            name = "Total time",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in menus",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in game",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in normal",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in hardcore",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in custom",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time on ground",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time in midair",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Time being dead",
                            description = "globber",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Total lives lost",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost in normal",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost in hardcore",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost in custom",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost in testing",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost without jumping",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost to spikes",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost to explosions",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Lives lost to crushing",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Punches swung",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Punches connected",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Boxes punched",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Boxes destroyed",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Explosives punched",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Items punched",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Stranth upgraded",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Metal punched",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Times started",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Times quit",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Levels created",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Levels deleted",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Levels modified",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Levels abandoned",
                            description = "",
                            action = ""
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "return to menu",
                            action = "back"
                        }
                    }
                }
            },
            {
                "quit",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // A confirmation screen with no Back entry. Endure's action "root" is
                            // the key of the title screen, so backing out names a fixed target
                            // instead of using "back". Resign uses "superquit", a string the
                            // editor's unsaved screen also uses with an "edit" prefix.
                            name = "Endure",
                            description = "one more try",
                            action = "root"
                        },
                        new TextStamp()
                        {
                            name = "Resign",
                            description = "admit defeat",
                            action = "superquit"
                        }
                    }
                }
            }
        };

        /// <summary>
        /// Actions here begin with "game". The Options entry's action "game options" equals the key
        /// of the settings screen in this same dictionary, while "game continue", "game restart",
        /// "game skip" and "game quit" are not keys in any dictionary here.
        /// </summary>
        public static Dictionary<string, Menu> Pause = new Dictionary<string, Menu>()
        {
            {
                "pause",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Restart, Skip and Title share their action strings with Persevere,
                            // Bypass and Ragequit on the "dead" screen below. Changing one of
                            // those strings therefore means changing both screens. Continue's
                            // "game continue" appears only here.
                            name = "Continue",
                            description = "smashing!!",
                            action = "game continue"
                        },
                        new TextStamp()
                        {
                            name = "Restart",
                            description = "smash again",
                            action = "game restart"
                        },
                        new TextStamp()
                        {
                            name = "Skip",
                            description = "smash another",
                            action = "game skip"
                        },
                        new TextStamp()
                        {
                            name = "Options",
                            description = "smash different",
                            action = "game options"
                        },
                        new TextStamp()
                        {
                            name = "Title",
                            description = "smash less",
                            action = "game quit"
                        }
                    }
                }
            },
            {
                "game options",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new SliderStamp()
                        {
                            // Matches "tune" entry for entry except for Back's description. Unlike
                            // "test options", it includes Info, so the two in-level settings
                            // screens differ by that one OptionStamp.
                            name = "Sound"
                        },
                        new SliderStamp()
                        {
                            name = "Music"
                        },
                        new OptionStamp()
                        {
                            name = "Grid",
                            options = new List<String>() { "On", "Off" }
                        },
                        new OptionStamp()
                        {
                            name = "Info",
                            options = new List<String>() { "On", "Off" }
                        },
                        new OptionStamp()
                        {
                            name = "Display",
                            options = new List<String>() { "Fullscreen", "Window" }
                        },
                        new TextStamp()
                        {
                            name = "Back",
                            description = "to the previous",
                            action = "back"
                        }
                    }
                }
            },
            {
                "dead",
                new Menu()
                {
                    stamps = new List<Stamp>()
                    {
                        new TextStamp()
                        {
                            // Has no Continue, Options or Back entry. Each of its three actions
                            // repeats one from "pause": "game restart", "game skip" and "game
                            // quit".
                            name = "Persevere",
                            description = "you can do it",
                            action = "game restart"
                        },
                        new TextStamp()
                        {
                            name = "Bypass",
                            description = "beat it later",
                            action = "game skip"
                        },
                        new TextStamp()
                        {
                            name = "Ragequit",
                            description = "the game is cheating",
                            action = "game quit"
                        }
                    }
                }
            }
        };
    }
}
