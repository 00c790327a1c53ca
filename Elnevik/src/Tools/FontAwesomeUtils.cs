/*
 * Converts icon names such as "fa-bell" into one of two forms: a single character of an icon font,
 * or the short file name of an SVG embedded in the executing assembly. ToUnicode and ToSvgFileName
 * read the same alias table but walk it differently. ToUnicode tries map before alias, takes at
 * most two alias hops and may strip a trailing "-o". ToSvgFileName never reads map, follows alias
 * chains to their end and checks a cached list of manifest resource names. Unknown names end in a
 * fallback on both paths: the "fa-question" glyph with a log entry, or "question.svg" with none.
 * The three lookup tables are filled in the private constructor reached through Current, while the
 * resource list is built on demand and never refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelriVex.Tools.Logger;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Holds three lookup tables built once in the constructor: map from icon name to icon-font
    /// character, alias from old or alternative names to current ones, and funny for
    /// RandomFunnySvg. The public alias field is readonly only as a reference, so entries added by
    /// callers change the results of both ToUnicode and ToSvgFileName. The constructor is private;
    /// the instance is reached through Current.
    /// </summary>
    public class FontAwesomeUtils
    {

        #region Singleton-Stuff


        /// <summary>
        /// Holds the one instance once Current has built it. It is only assigned inside the Current
        /// getter and nothing in the class clears it, so after a successful construction it stays
        /// for the rest of the process.
        /// </summary>
        private static FontAwesomeUtils mInstance;

        /// <summary>
        /// The instance is created on first read, so the cost of filling all the tables falls on
        /// the first caller.
        /// </summary>
        public static FontAwesomeUtils Current
        {
            // Every read of Current passes through this getter, so the null test runs on each
            // access. The constructor, with its thousands of Add calls, only runs while no
            // instance has been stored.
            get
            {
                // After the first successful construction this test is always false, so every
                // later read skips straight to the return.
                if (mInstance == null)
                {
                    // If any Add in the constructor throws, the assignment does not happen and
                    // mInstance stays null, so the next read of Current runs the constructor
                    // again.
                    mInstance = new FontAwesomeUtils();
                }

                // Every read after the first successful construction returns the same object.
                // Entries a caller adds to the public alias table through one read are therefore
                // seen by all later reads and by both lookup methods.
                return mInstance;
            }
        }

        #endregion Singleton-Stuff

        /// <summary>
        /// Cached manifest resource names that start with the platform's SVG prefix. Null means not
        /// loaded yet; ToSvgFileName fills the list on first use.
        /// </summary>
        List<string> resources = null;

        /// <summary>
        /// The known aliases for old fa-xxx-o icons
        /// </summary>
        public readonly Dictionary<string, string> alias = new Dictionary<string, string>();

        /// <summary>
        /// All defined FontAwesome icons
        /// </summary>
        readonly Dictionary<string, char> map = new Dictionary<string, char>();

        /// <summary>
        /// List of funny icons to choose from
        /// </summary>
        readonly List<string> funny = new List<string>();

        /// <summary>
        /// Fills map, alias and funny. Dictionary.Add throws ArgumentException on a duplicate key,
        /// so every name may appear only once as a map key and once as an alias key. A duplicate
        /// makes this constructor, and with it Current, throw. Values may repeat.
        /// </summary>
        private FontAwesomeUtils()
        {
            //Set up the FontAwesome Dictionary
            #region fa-xxx
            map.Add("fa-flashlight", '\uf8b8');
            map.Add("fa-abacus", '\uf640');
            map.Add("fa-acorn", '\uf6ae');
            map.Add("fa-ad", '\uf641');
            map.Add("fa-address-book", '\uf2b9');
            map.Add("fa-address-card", '\uf2bb');
            map.Add("fa-adjust", '\uf042');
            map.Add("fa-air-freshener", '\uf5d0');
            map.Add("fa-alarm-clock", '\uf34e');
            map.Add("fa-alarm-exclamation", '\uf843');
            map.Add("fa-alarm-plus", '\uf844');
            map.Add("fa-alarm-snooze", '\uf845');
            map.Add("fa-alicorn", '\uf6b0');
            map.Add("fa-align-center", '\uf037');
            map.Add("fa-align-justify", '\uf039');
            map.Add("fa-align-left", '\uf036');
            map.Add("fa-align-right", '\uf038');
            map.Add("fa-align-slash", '\uf846');
            map.Add("fa-allergies", '\uf461');
            map.Add("fa-ambulance", '\uf0f9');
            map.Add("fa-american-sign-language-interpreting", '\uf2a3');
            map.Add("fa-analytics", '\uf643');
            map.Add("fa-anchor", '\uf13d');
            map.Add("fa-angel", '\uf779');
            map.Add("fa-angle-double-down", '\uf103');
            map.Add("fa-angle-double-left", '\uf100');
            map.Add("fa-angle-double-right", '\uf101');
            map.Add("fa-angle-double-up", '\uf102');
            map.Add("fa-angle-down", '\uf107');
            map.Add("fa-angle-left", '\uf104');
            map.Add("fa-angle-right", '\uf105');
            map.Add("fa-angle-up", '\uf106');
            map.Add("fa-angry", '\uf556');
            map.Add("fa-ankh", '\uf644');
            map.Add("fa-apple-alt", '\uf5d1');
            map.Add("fa-apple-crate", '\uf6b1');
            map.Add("fa-archive", '\uf187');
            map.Add("fa-archway", '\uf557');
            map.Add("fa-arrow-alt-circle-down", '\uf358');
            map.Add("fa-arrow-alt-circle-left", '\uf359');
            map.Add("fa-arrow-alt-circle-right", '\uf35a');
            map.Add("fa-arrow-alt-circle-up", '\uf35b');
            map.Add("fa-arrow-alt-down", '\uf354');
            map.Add("fa-arrow-alt-from-bottom", '\uf346');
            map.Add("fa-arrow-alt-from-left", '\uf347');
            map.Add("fa-arrow-alt-from-right", '\uf348');
            map.Add("fa-arrow-alt-from-top", '\uf349');
            map.Add("fa-arrow-alt-left", '\uf355');
            map.Add("fa-arrow-alt-right", '\uf356');
            map.Add("fa-arrow-alt-square-down", '\uf350');
            map.Add("fa-arrow-alt-square-left", '\uf351');
            map.Add("fa-arrow-alt-square-right", '\uf352');
            map.Add("fa-arrow-alt-square-up", '\uf353');
            map.Add("fa-arrow-alt-to-bottom", '\uf34a');
            map.Add("fa-arrow-alt-to-left", '\uf34b');
            map.Add("fa-arrow-alt-to-right", '\uf34c');
            map.Add("fa-arrow-alt-to-top", '\uf34d');
            map.Add("fa-arrow-alt-up", '\uf357');
            map.Add("fa-arrow-circle-down", '\uf0ab');
            map.Add("fa-arrow-circle-left", '\uf0a8');
            map.Add("fa-arrow-circle-right", '\uf0a9');
            map.Add("fa-arrow-circle-up", '\uf0aa');
            map.Add("fa-arrow-down", '\uf063');
            map.Add("fa-arrow-from-bottom", '\uf342');
            map.Add("fa-arrow-from-left", '\uf343');
            map.Add("fa-arrow-from-right", '\uf344');
            map.Add("fa-arrow-from-top", '\uf345');
            map.Add("fa-arrow-left", '\uf060');
            map.Add("fa-arrow-right", '\uf061');
            map.Add("fa-arrow-square-down", '\uf339');
            map.Add("fa-arrow-square-left", '\uf33a');
            map.Add("fa-arrow-square-right", '\uf33b');
            map.Add("fa-arrow-square-up", '\uf33c');
            map.Add("fa-arrow-to-bottom", '\uf33d');
            map.Add("fa-arrow-to-left", '\uf33e');
            map.Add("fa-arrow-to-right", '\uf340');
            map.Add("fa-arrow-to-top", '\uf341');
            map.Add("fa-arrow-up", '\uf062');
            map.Add("fa-arrows", '\uf047');
            // This map key is also an alias key that points to "fa-expand-arrows-alt".
            // ToUnicode("fa-arrows-alt") returns the glyph on this line at its direct lookup.
            // ToSvgFileName("fa-arrows-alt") ignores map and gives "expand-arrows-alt.svg" when
            // that resource is embedded.
            map.Add("fa-arrows-alt", '\uf0b2');
            // Target of the alias "fa-arrows-h". Because "fa-arrows-h" is itself a map key,
            // ToUnicode never reaches this entry from that name. Only ToSvgFileName does, giving
            // "arrows-alt-h.svg" if embedded. ToUnicode returns this glyph only when called with
            // "fa-arrows-alt-h" itself.
            map.Add("fa-arrows-alt-h", '\uf337');
            map.Add("fa-arrows-alt-v", '\uf338');
            map.Add("fa-arrows-h", '\uf07e');
            // This key has the same split as "fa-arrows-h". ToUnicode returns this glyph, while
            // ToSvgFileName follows the alias to "fa-arrows-alt-v" and looks for
            // "arrows-alt-v.svg".
            map.Add("fa-arrows-v", '\uf07d');
            map.Add("fa-assistive-listening-systems", '\uf2a2');
            map.Add("fa-asterisk", '\uf069');
            map.Add("fa-at", '\uf1fa');
            map.Add("fa-atlas", '\uf558');
            map.Add("fa-atom", '\uf5d2');
            map.Add("fa-atom-alt", '\uf5d3');
            map.Add("fa-audio-description", '\uf29e');
            map.Add("fa-award", '\uf559');
            map.Add("fa-axe", '\uf6b2');
            map.Add("fa-axe-battle", '\uf6b3');
            map.Add("fa-baby", '\uf77c');
            map.Add("fa-baby-carriage", '\uf77d');
            map.Add("fa-backpack", '\uf5d4');
            map.Add("fa-backspace", '\uf55a');
            map.Add("fa-backward", '\uf04a');
            map.Add("fa-bacon", '\uf7e5');
            map.Add("fa-badge", '\uf335');
            map.Add("fa-badge-check", '\uf336');
            map.Add("fa-badge-dollar", '\uf645');
            map.Add("fa-badge-percent", '\uf646');
            map.Add("fa-badger-honey", '\uf6b4');
            map.Add("fa-bags-shopping", '\uf847');
            map.Add("fa-balance-scale", '\uf24e');
            map.Add("fa-balance-scale-left", '\uf515');
            map.Add("fa-balance-scale-right", '\uf516');
            map.Add("fa-ball-pile", '\uf77e');
            map.Add("fa-ballot", '\uf732');
            map.Add("fa-ballot-check", '\uf733');
            map.Add("fa-ban", '\uf05e');
            map.Add("fa-band-aid", '\uf462');
            map.Add("fa-barcode", '\uf02a');
            map.Add("fa-barcode-alt", '\uf463');
            map.Add("fa-barcode-read", '\uf464');
            map.Add("fa-barcode-scan", '\uf465');
            // Two alias keys lead here, "fa-navicon" and "fa-reorder". Neither is a map key, so
            // ToUnicode resolves both in one hop to this glyph, and ToSvgFileName resolves both to
            // "bars.svg" when that resource exists.
            map.Add("fa-bars", '\uf0c9');
            map.Add("fa-baseball", '\uf432');
            map.Add("fa-baseball-ball", '\uf433');
            map.Add("fa-basketball-ball", '\uf434');
            map.Add("fa-basketball-hoop", '\uf435');
            map.Add("fa-bat", '\uf6b5');
            map.Add("fa-bath", '\uf2cd');
            map.Add("fa-battery-bolt", '\uf376');
            map.Add("fa-battery-empty", '\uf244');
            // Target of both "fa-battery" and "fa-battery-4". Neither of those is a map key, so
            // either name yields this glyph in ToUnicode after one alias hop and
            // "battery-full.svg" in ToSvgFileName.
            map.Add("fa-battery-full", '\uf240');
            map.Add("fa-battery-half", '\uf242');
            map.Add("fa-battery-quarter", '\uf243');
            map.Add("fa-battery-slash", '\uf377');
            map.Add("fa-battery-three-quarters", '\uf241');
            map.Add("fa-bed", '\uf236');
            map.Add("fa-beer", '\uf0fc');
            // ToUnicode("fa-bell-o") misses this table and finds "fa-bell-o" in alias. It takes
            // the one hop to this key and returns this glyph at its second map check.
            // ToSvgFileName("fa-bell-o") takes the same hop and looks for a resource ending in
            // "bell.svg".
            map.Add("fa-bell", '\uf0f3');
            map.Add("fa-bell-exclamation", '\uf848');
            map.Add("fa-bell-plus", '\uf849');
            map.Add("fa-bell-school", '\uf5d5');
            map.Add("fa-bell-school-slash", '\uf5d6');
            map.Add("fa-bell-slash", '\uf1f6');
            map.Add("fa-bells", '\uf77f');
            map.Add("fa-bezier-curve", '\uf55b');
            map.Add("fa-bible", '\uf647');
            map.Add("fa-bicycle", '\uf206');
            map.Add("fa-biking", '\uf84a');
            map.Add("fa-biking-mountain", '\uf84b');
            map.Add("fa-binoculars", '\uf1e5');
            map.Add("fa-biohazard", '\uf780');
            map.Add("fa-birthday-cake", '\uf1fd');
            map.Add("fa-blanket", '\uf498');
            map.Add("fa-blender", '\uf517');
            map.Add("fa-blender-phone", '\uf6b6');
            map.Add("fa-blind", '\uf29d');
            map.Add("fa-blog", '\uf781');
            map.Add("fa-bold", '\uf032');
            map.Add("fa-bolt", '\uf0e7');
            // One of the names in funny. Its map entry does not help RandomFunnySvg, which
            // resolves through ToSvgFileName, so that pick only shows something other than
            // "question.svg" when "bomb.svg" is embedded.
            map.Add("fa-bomb", '\uf1e2');
            map.Add("fa-bone", '\uf5d7');
            map.Add("fa-bone-break", '\uf5d8');
            // Also listed in funny, first in that list, so RandomFunnySvg picks it when Next(7)
            // returns 0. Like every funny entry it is resolved by file name, not by this glyph.
            map.Add("fa-bong", '\uf55c');
            map.Add("fa-book", '\uf02d');
            map.Add("fa-book-alt", '\uf5d9');
            map.Add("fa-book-dead", '\uf6b7');
            map.Add("fa-book-heart", '\uf499');
            map.Add("fa-book-medical", '\uf7e6');
            map.Add("fa-book-open", '\uf518');
            map.Add("fa-book-reader", '\uf5da');
            map.Add("fa-book-spells", '\uf6b8');
            map.Add("fa-book-user", '\uf7e7');
            map.Add("fa-bookmark", '\uf02e');
            map.Add("fa-books", '\uf5db');
            map.Add("fa-books-medical", '\uf7e8');
            map.Add("fa-boot", '\uf782');
            map.Add("fa-booth-curtain", '\uf734');
            map.Add("fa-border-all", '\uf84c');
            map.Add("fa-border-bottom", '\uf84d');
            map.Add("fa-border-center-h", '\uf89c');
            map.Add("fa-border-center-v", '\uf89d');
            map.Add("fa-border-inner", '\uf84e');
            map.Add("fa-border-left", '\uf84f');
            map.Add("fa-border-none", '\uf850');
            map.Add("fa-border-outer", '\uf851');
            map.Add("fa-border-right", '\uf852');
            map.Add("fa-border-style", '\uf853');
            map.Add("fa-border-style-alt", '\uf854');
            map.Add("fa-border-top", '\uf855');
            map.Add("fa-bow-arrow", '\uf6b9');
            map.Add("fa-bowling-ball", '\uf436');
            map.Add("fa-bowling-pins", '\uf437');
            map.Add("fa-box", '\uf466');
            map.Add("fa-box-alt", '\uf49a');
            map.Add("fa-box-ballot", '\uf735');
            map.Add("fa-box-check", '\uf467');
            map.Add("fa-box-fragile", '\uf49b');
            map.Add("fa-box-full", '\uf49c');
            map.Add("fa-box-heart", '\uf49d');
            map.Add("fa-box-open", '\uf49e');
            map.Add("fa-box-up", '\uf49f');
            map.Add("fa-box-usd", '\uf4a0');
            map.Add("fa-boxes", '\uf468');
            map.Add("fa-boxes-alt", '\uf4a1');
            map.Add("fa-boxing-glove", '\uf438');
            map.Add("fa-brackets", '\uf7e9');
            map.Add("fa-brackets-curly", '\uf7ea');
            map.Add("fa-braille", '\uf2a1');
            map.Add("fa-brain", '\uf5dc');
            map.Add("fa-bread-loaf", '\uf7eb');
            map.Add("fa-bread-slice", '\uf7ec');
            map.Add("fa-briefcase", '\uf0b1');
            map.Add("fa-briefcase-medical", '\uf469');
            map.Add("fa-bring-forward", '\uf856');
            map.Add("fa-bring-front", '\uf857');
            map.Add("fa-broadcast-tower", '\uf519');
            map.Add("fa-broom", '\uf51a');
            map.Add("fa-browser", '\uf37e');
            map.Add("fa-brush", '\uf55d');
            map.Add("fa-bug", '\uf188');
            map.Add("fa-building", '\uf1ad');
            map.Add("fa-bullhorn", '\uf0a1');
            map.Add("fa-bullseye", '\uf140');
            map.Add("fa-bullseye-arrow", '\uf648');
            map.Add("fa-bullseye-pointer", '\uf649');
            map.Add("fa-burger-soda", '\uf858');
            map.Add("fa-burn", '\uf46a');
            map.Add("fa-burrito", '\uf7ed');
            map.Add("fa-bus", '\uf207');
            map.Add("fa-bus-alt", '\uf55e');
            map.Add("fa-bus-school", '\uf5dd');
            map.Add("fa-business-time", '\uf64a');
            map.Add("fa-cabinet-filing", '\uf64b');
            map.Add("fa-calculator", '\uf1ec');
            map.Add("fa-calculator-alt", '\uf64c');
            // This name is both a map key and an alias key. ToUnicode("fa-calendar-o") takes the
            // alias hop to this name and returns this glyph at the second map check.
            // ToSvgFileName("fa-calendar-o") keeps going from "fa-calendar" to "fa-calendar-alt"
            // and looks for "calendar-alt.svg". The two methods therefore end on different icons
            // for the same input.
            map.Add("fa-calendar", '\uf133');
            map.Add("fa-calendar-alt", '\uf073');
            map.Add("fa-calendar-check", '\uf274');
            map.Add("fa-calendar-day", '\uf783');
            map.Add("fa-calendar-edit", '\uf333');
            map.Add("fa-calendar-exclamation", '\uf334');
            map.Add("fa-calendar-minus", '\uf272');
            map.Add("fa-calendar-plus", '\uf271');
            map.Add("fa-calendar-star", '\uf736');
            map.Add("fa-calendar-times", '\uf273');
            map.Add("fa-calendar-week", '\uf784');
            map.Add("fa-camera", '\uf030');
            map.Add("fa-camera-alt", '\uf332');
            map.Add("fa-camera-retro", '\uf083');
            map.Add("fa-campfire", '\uf6ba');
            map.Add("fa-campground", '\uf6bb');
            map.Add("fa-candle-holder", '\uf6bc');
            map.Add("fa-candy-cane", '\uf786');
            map.Add("fa-candy-corn", '\uf6bd');
            map.Add("fa-cannabis", '\uf55f');
            map.Add("fa-capsules", '\uf46b');
            map.Add("fa-car", '\uf1b9');
            map.Add("fa-car-alt", '\uf5de');
            map.Add("fa-car-battery", '\uf5df');
            map.Add("fa-car-building", '\uf859');
            map.Add("fa-car-bump", '\uf5e0');
            map.Add("fa-car-bus", '\uf85a');
            map.Add("fa-car-crash", '\uf5e1');
            map.Add("fa-car-garage", '\uf5e2');
            map.Add("fa-car-mechanic", '\uf5e3');
            map.Add("fa-car-side", '\uf5e4');
            map.Add("fa-car-tilt", '\uf5e5');
            map.Add("fa-car-wash", '\uf5e6');
            map.Add("fa-caret-circle-down", '\uf32d');
            map.Add("fa-caret-circle-left", '\uf32e');
            map.Add("fa-caret-circle-right", '\uf330');
            map.Add("fa-caret-circle-up", '\uf331');
            map.Add("fa-caret-down", '\uf0d7');
            map.Add("fa-caret-left", '\uf0d9');
            map.Add("fa-caret-right", '\uf0da');
            map.Add("fa-caret-square-down", '\uf150');
            map.Add("fa-caret-square-left", '\uf191');
            map.Add("fa-caret-square-right", '\uf152');
            map.Add("fa-caret-square-up", '\uf151');
            map.Add("fa-caret-up", '\uf0d8');
            map.Add("fa-carrot", '\uf787');
            map.Add("fa-cars", '\uf85b');
            map.Add("fa-cart-arrow-down", '\uf218');
            map.Add("fa-cart-plus", '\uf217');
            map.Add("fa-cash-register", '\uf788');
            map.Add("fa-cat", '\uf6be');
            map.Add("fa-cauldron", '\uf6bf');
            map.Add("fa-certificate", '\uf0a3');
            map.Add("fa-chair", '\uf6c0');
            map.Add("fa-chair-office", '\uf6c1');
            map.Add("fa-chalkboard", '\uf51b');
            map.Add("fa-chalkboard-teacher", '\uf51c');
            map.Add("fa-charging-station", '\uf5e7');
            map.Add("fa-chart-area", '\uf1fe');
            map.Add("fa-chart-bar", '\uf080');
            map.Add("fa-chart-line", '\uf201');
            map.Add("fa-chart-line-down", '\uf64d');
            map.Add("fa-chart-network", '\uf78a');
            map.Add("fa-chart-pie", '\uf200');
            map.Add("fa-chart-pie-alt", '\uf64e');
            map.Add("fa-chart-scatter", '\uf7ee');
            map.Add("fa-check", '\uf00c');
            map.Add("fa-check-circle", '\uf058');
            map.Add("fa-check-double", '\uf560');
            map.Add("fa-check-square", '\uf14a');
            map.Add("fa-cheese", '\uf7ef');
            map.Add("fa-cheese-swiss", '\uf7f0');
            map.Add("fa-cheeseburger", '\uf7f1');
            map.Add("fa-chess", '\uf439');
            map.Add("fa-chess-bishop", '\uf43a');
            map.Add("fa-chess-bishop-alt", '\uf43b');
            map.Add("fa-chess-board", '\uf43c');
            map.Add("fa-chess-clock", '\uf43d');
            map.Add("fa-chess-clock-alt", '\uf43e');
            map.Add("fa-chess-king", '\uf43f');
            map.Add("fa-chess-king-alt", '\uf440');
            map.Add("fa-chess-knight", '\uf441');
            map.Add("fa-chess-knight-alt", '\uf442');
            map.Add("fa-chess-pawn", '\uf443');
            map.Add("fa-chess-pawn-alt", '\uf444');
            map.Add("fa-chess-queen", '\uf445');
            map.Add("fa-chess-queen-alt", '\uf446');
            map.Add("fa-chess-rook", '\uf447');
            map.Add("fa-chess-rook-alt", '\uf448');
            map.Add("fa-chevron-circle-down", '\uf13a');
            map.Add("fa-chevron-circle-left", '\uf137');
            map.Add("fa-chevron-circle-right", '\uf138');
            map.Add("fa-chevron-circle-up", '\uf139');
            map.Add("fa-chevron-double-down", '\uf322');
            map.Add("fa-chevron-double-left", '\uf323');
            map.Add("fa-chevron-double-right", '\uf324');
            map.Add("fa-chevron-double-up", '\uf325');
            map.Add("fa-chevron-down", '\uf078');
            map.Add("fa-chevron-left", '\uf053');
            map.Add("fa-chevron-right", '\uf054');
            map.Add("fa-chevron-square-down", '\uf329');
            map.Add("fa-chevron-square-left", '\uf32a');
            map.Add("fa-chevron-square-right", '\uf32b');
            map.Add("fa-chevron-square-up", '\uf32c');
            map.Add("fa-chevron-up", '\uf077');
            map.Add("fa-child", '\uf1ae');
            map.Add("fa-chimney", '\uf78b');
            map.Add("fa-church", '\uf51d');
            // "fa-circle-o" has no entry in either table. ToUnicode reaches this key only through
            // its "-o" stripping step. ToSvgFileName("fa-circle-o") looks for "circle-o.svg" and
            // returns "question.svg" unless a resource with exactly that name exists.
            map.Add("fa-circle", '\uf111');
            map.Add("fa-circle-notch", '\uf1ce');
            map.Add("fa-city", '\uf64f');
            map.Add("fa-claw-marks", '\uf6c2');
            map.Add("fa-clinic-medical", '\uf7f2');
            // Target of the alias "fa-paste". "fa-paste" also has its own map entry, so
            // ToUnicode("fa-paste") returns the paste glyph, not this one. Only
            // ToSvgFileName("fa-paste") lands here, as "clipboard.svg".
            map.Add("fa-clipboard", '\uf328');
            map.Add("fa-clipboard-check", '\uf46c');
            map.Add("fa-clipboard-list", '\uf46d');
            map.Add("fa-clipboard-list-check", '\uf737');
            map.Add("fa-clipboard-prescription", '\uf5e8');
            map.Add("fa-clipboard-user", '\uf7f3');
            map.Add("fa-clock", '\uf017');
            map.Add("fa-clone", '\uf24d');
            map.Add("fa-closed-captioning", '\uf20a');
            map.Add("fa-cloud", '\uf0c2');
            // ToUnicode returns this glyph at its direct lookup. The alias entry for the same key
            // sends ToSvgFileName to "cloud-download-alt.svg" instead, so the two methods show
            // different icons for "fa-cloud-download".
            map.Add("fa-cloud-download", '\uf0ed');
            map.Add("fa-cloud-download-alt", '\uf381');
            map.Add("fa-cloud-drizzle", '\uf738');
            map.Add("fa-cloud-hail", '\uf739');
            map.Add("fa-cloud-hail-mixed", '\uf73a');
            map.Add("fa-cloud-meatball", '\uf73b');
            map.Add("fa-cloud-moon", '\uf6c3');
            map.Add("fa-cloud-moon-rain", '\uf73c');
            map.Add("fa-cloud-rain", '\uf73d');
            map.Add("fa-cloud-rainbow", '\uf73e');
            map.Add("fa-cloud-showers", '\uf73f');
            map.Add("fa-cloud-showers-heavy", '\uf740');
            map.Add("fa-cloud-sleet", '\uf741');
            map.Add("fa-cloud-snow", '\uf742');
            map.Add("fa-cloud-sun", '\uf6c4');
            map.Add("fa-cloud-sun-rain", '\uf743');
            // This key splits the same way as "fa-cloud-download". ToUnicode returns this entry's
            // glyph, while ToSvgFileName follows the alias to "fa-cloud-upload-alt".
            map.Add("fa-cloud-upload", '\uf0ee');
            map.Add("fa-cloud-upload-alt", '\uf382');
            map.Add("fa-clouds", '\uf744');
            map.Add("fa-clouds-moon", '\uf745');
            map.Add("fa-clouds-sun", '\uf746');
            map.Add("fa-club", '\uf327');
            map.Add("fa-cocktail", '\uf561');
            map.Add("fa-code", '\uf121');
            map.Add("fa-code-branch", '\uf126');
            map.Add("fa-code-commit", '\uf386');
            map.Add("fa-code-merge", '\uf387');
            map.Add("fa-coffee", '\uf0f4');
            map.Add("fa-coffee-togo", '\uf6c5');
            map.Add("fa-coffin", '\uf6c6');
            // Reached from the alias "fa-gear", which has no map entry. Both methods therefore
            // agree on this icon: this glyph in ToUnicode and "cog.svg" in ToSvgFileName.
            map.Add("fa-cog", '\uf013');
            map.Add("fa-cogs", '\uf085');
            map.Add("fa-coin", '\uf85c');
            map.Add("fa-coins", '\uf51e');
            map.Add("fa-columns", '\uf0db');
            map.Add("fa-comment", '\uf075');
            map.Add("fa-comment-alt", '\uf27a');
            map.Add("fa-comment-alt-check", '\uf4a2');
            map.Add("fa-comment-alt-dollar", '\uf650');
            map.Add("fa-comment-alt-dots", '\uf4a3');
            map.Add("fa-comment-alt-edit", '\uf4a4');
            map.Add("fa-comment-alt-exclamation", '\uf4a5');
            map.Add("fa-comment-alt-lines", '\uf4a6');
            map.Add("fa-comment-alt-medical", '\uf7f4');
            map.Add("fa-comment-alt-minus", '\uf4a7');
            map.Add("fa-comment-alt-plus", '\uf4a8');
            map.Add("fa-comment-alt-slash", '\uf4a9');
            map.Add("fa-comment-alt-smile", '\uf4aa');
            map.Add("fa-comment-alt-times", '\uf4ab');
            map.Add("fa-comment-check", '\uf4ac');
            map.Add("fa-comment-dollar", '\uf651');
            map.Add("fa-comment-dots", '\uf4ad');
            map.Add("fa-comment-edit", '\uf4ae');
            map.Add("fa-comment-exclamation", '\uf4af');
            map.Add("fa-comment-lines", '\uf4b0');
            map.Add("fa-comment-medical", '\uf7f5');
            map.Add("fa-comment-minus", '\uf4b1');
            map.Add("fa-comment-plus", '\uf4b2');
            map.Add("fa-comment-slash", '\uf4b3');
            map.Add("fa-comment-smile", '\uf4b4');
            map.Add("fa-comment-times", '\uf4b5');
            map.Add("fa-comments", '\uf086');
            map.Add("fa-comments-alt", '\uf4b6');
            map.Add("fa-comments-alt-dollar", '\uf652');
            map.Add("fa-comments-dollar", '\uf653');
            map.Add("fa-compact-disc", '\uf51f');
            map.Add("fa-compass", '\uf14e');
            map.Add("fa-compass-slash", '\uf5e9');
            map.Add("fa-compress", '\uf066');
            map.Add("fa-compress-alt", '\uf422');
            map.Add("fa-compress-arrows-alt", '\uf78c');
            map.Add("fa-compress-wide", '\uf326');
            map.Add("fa-concierge-bell", '\uf562');
            map.Add("fa-construction", '\uf85d');
            map.Add("fa-container-storage", '\uf4b7');
            map.Add("fa-conveyor-belt", '\uf46e');
            map.Add("fa-conveyor-belt-alt", '\uf46f');
            map.Add("fa-cookie", '\uf563');
            map.Add("fa-cookie-bite", '\uf564');
            map.Add("fa-copy", '\uf0c5');
            map.Add("fa-copyright", '\uf1f9');
            map.Add("fa-corn", '\uf6c7');
            map.Add("fa-couch", '\uf4b8');
            map.Add("fa-cow", '\uf6c8');
            map.Add("fa-credit-card", '\uf09d');
            map.Add("fa-credit-card-blank", '\uf389');
            map.Add("fa-credit-card-front", '\uf38a');
            map.Add("fa-cricket", '\uf449');
            map.Add("fa-croissant", '\uf7f6');
            map.Add("fa-crop", '\uf125');
            map.Add("fa-crop-alt", '\uf565');
            map.Add("fa-cross", '\uf654');
            map.Add("fa-crosshairs", '\uf05b');
            map.Add("fa-crow", '\uf520');
            map.Add("fa-crown", '\uf521');
            map.Add("fa-crutch", '\uf7f7');
            map.Add("fa-crutches", '\uf7f8');
            map.Add("fa-cube", '\uf1b2');
            map.Add("fa-cubes", '\uf1b3');
            map.Add("fa-curling", '\uf44a');
            map.Add("fa-cut", '\uf0c4');
            map.Add("fa-dagger", '\uf6cb');
            map.Add("fa-database", '\uf1c0');
            map.Add("fa-deaf", '\uf2a4');
            map.Add("fa-debug", '\uf7f9');
            map.Add("fa-deer", '\uf78e');
            map.Add("fa-deer-rudolph", '\uf78f');
            map.Add("fa-democrat", '\uf747');
            map.Add("fa-desktop", '\uf108');
            map.Add("fa-desktop-alt", '\uf390');
            map.Add("fa-dewpoint", '\uf748');
            map.Add("fa-dharmachakra", '\uf655');
            map.Add("fa-diagnoses", '\uf470');
            // Map and alias disagree on this name. ToUnicode returns this glyph. ToSvgFileName
            // follows the alias to "fa-gem", which also has a map entry, and looks for "gem.svg".
            map.Add("fa-diamond", '\uf219');
            map.Add("fa-dice", '\uf522');
            map.Add("fa-dice-d10", '\uf6cd');
            map.Add("fa-dice-d12", '\uf6ce');
            map.Add("fa-dice-d20", '\uf6cf');
            map.Add("fa-dice-d4", '\uf6d0');
            map.Add("fa-dice-d6", '\uf6d1');
            map.Add("fa-dice-d8", '\uf6d2');
            map.Add("fa-dice-five", '\uf523');
            map.Add("fa-dice-four", '\uf524');
            map.Add("fa-dice-one", '\uf525');
            map.Add("fa-dice-six", '\uf526');
            map.Add("fa-dice-three", '\uf527');
            map.Add("fa-dice-two", '\uf528');
            map.Add("fa-digging", '\uf85e');
            map.Add("fa-digital-tachograph", '\uf566');
            map.Add("fa-diploma", '\uf5ea');
            map.Add("fa-directions", '\uf5eb');
            map.Add("fa-disease", '\uf7fa');
            map.Add("fa-divide", '\uf529');
            map.Add("fa-dizzy", '\uf567');
            map.Add("fa-dna", '\uf471');
            map.Add("fa-do-not-enter", '\uf5ec');
            map.Add("fa-dog", '\uf6d3');
            map.Add("fa-dog-leashed", '\uf6d4');
            map.Add("fa-dollar-sign", '\uf155');
            map.Add("fa-dolly", '\uf472');
            map.Add("fa-dolly-empty", '\uf473');
            map.Add("fa-dolly-flatbed", '\uf474');
            map.Add("fa-dolly-flatbed-alt", '\uf475');
            map.Add("fa-dolly-flatbed-empty", '\uf476');
            map.Add("fa-donate", '\uf4b9');
            map.Add("fa-door-closed", '\uf52a');
            map.Add("fa-door-open", '\uf52b');
            map.Add("fa-dot-circle", '\uf192');
            map.Add("fa-dove", '\uf4ba');
            map.Add("fa-download", '\uf019');
            map.Add("fa-drafting-compass", '\uf568');
            map.Add("fa-dragon", '\uf6d5');
            map.Add("fa-draw-circle", '\uf5ed');
            map.Add("fa-draw-polygon", '\uf5ee');
            map.Add("fa-draw-square", '\uf5ef');
            map.Add("fa-dreidel", '\uf792');
            map.Add("fa-drone", '\uf85f');
            map.Add("fa-drone-alt", '\uf860');
            map.Add("fa-drum", '\uf569');
            map.Add("fa-drum-steelpan", '\uf56a');
            map.Add("fa-drumstick", '\uf6d6');
            map.Add("fa-drumstick-bite", '\uf6d7');
            map.Add("fa-dryer", '\uf861');
            map.Add("fa-dryer-alt", '\uf862');
            map.Add("fa-duck", '\uf6d8');
            map.Add("fa-dumbbell", '\uf44b');
            map.Add("fa-dumpster", '\uf793');
            map.Add("fa-dumpster-fire", '\uf794');
            map.Add("fa-dungeon", '\uf6d9');
            map.Add("fa-ear", '\uf5f0');
            map.Add("fa-ear-muffs", '\uf795');
            map.Add("fa-eclipse", '\uf749');
            map.Add("fa-eclipse-alt", '\uf74a');
            map.Add("fa-edit", '\uf044');
            map.Add("fa-egg", '\uf7fb');
            map.Add("fa-egg-fried", '\uf7fc');
            map.Add("fa-eject", '\uf052');
            map.Add("fa-elephant", '\uf6da');
            map.Add("fa-ellipsis-h", '\uf141');
            map.Add("fa-ellipsis-h-alt", '\uf39b');
            map.Add("fa-ellipsis-v", '\uf142');
            map.Add("fa-ellipsis-v-alt", '\uf39c');
            map.Add("fa-empty-set", '\uf656');
            map.Add("fa-engine-warning", '\uf5f2');
            map.Add("fa-envelope", '\uf0e0');
            map.Add("fa-envelope-open", '\uf2b6');
            map.Add("fa-envelope-open-dollar", '\uf657');
            map.Add("fa-envelope-open-text", '\uf658');
            map.Add("fa-envelope-square", '\uf199');
            map.Add("fa-equals", '\uf52c');
            map.Add("fa-eraser", '\uf12d');
            map.Add("fa-ethernet", '\uf796');
            map.Add("fa-euro-sign", '\uf153');
            // Returned as is by ToUnicode. ToSvgFileName follows the alias for this key to
            // "fa-exchange-alt" and looks for "exchange-alt.svg".
            map.Add("fa-exchange", '\uf0ec');
            map.Add("fa-exchange-alt", '\uf362');
            map.Add("fa-exclamation", '\uf12a');
            map.Add("fa-exclamation-circle", '\uf06a');
            map.Add("fa-exclamation-square", '\uf321');
            map.Add("fa-exclamation-triangle", '\uf071');
            map.Add("fa-expand", '\uf065');
            map.Add("fa-expand-alt", '\uf424');
            map.Add("fa-expand-arrows", '\uf31d');
            // This is the end of the chain "fa-arrows" to "fa-arrows-alt" to this key. ToUnicode
            // only returns this glyph when called with "fa-expand-arrows-alt" itself. The two
            // earlier names in the chain are map keys and stop at its direct lookup.
            map.Add("fa-expand-arrows-alt", '\uf31e');
            map.Add("fa-expand-wide", '\uf320');
            // Both "fa-external-link" and "fa-external-link-square" further down are map keys with
            // alias entries ending in "-alt". ToUnicode keeps their own glyphs, while
            // ToSvgFileName gives the "-alt" file names.
            map.Add("fa-external-link", '\uf08e');
            map.Add("fa-external-link-alt", '\uf35d');
            map.Add("fa-external-link-square", '\uf14c');
            map.Add("fa-external-link-square-alt", '\uf360');
            map.Add("fa-eye", '\uf06e');
            map.Add("fa-eye-dropper", '\uf1fb');
            map.Add("fa-eye-evil", '\uf6db');
            map.Add("fa-eye-slash", '\uf070');
            map.Add("fa-fan", '\uf863');
            map.Add("fa-farm", '\uf864');
            map.Add("fa-fast-backward", '\uf049');
            map.Add("fa-fast-forward", '\uf050');
            map.Add("fa-fax", '\uf1ac');
            map.Add("fa-feather", '\uf52d');
            map.Add("fa-feather-alt", '\uf56b');
            map.Add("fa-female", '\uf182');
            map.Add("fa-field-hockey", '\uf44c');
            // Last entry of funny, picked when Next(7) returns 6. As with the other funny names,
            // the SVG file has to be embedded for RandomFunnySvg to show it.
            map.Add("fa-fighter-jet", '\uf0fb');
            map.Add("fa-file", '\uf15b');
            map.Add("fa-file-alt", '\uf15c');
            map.Add("fa-file-archive", '\uf1c6');
            map.Add("fa-file-audio", '\uf1c7');
            map.Add("fa-file-certificate", '\uf5f3');
            map.Add("fa-file-chart-line", '\uf659');
            map.Add("fa-file-chart-pie", '\uf65a');
            map.Add("fa-file-check", '\uf316');
            map.Add("fa-file-code", '\uf1c9');
            map.Add("fa-file-contract", '\uf56c');
            map.Add("fa-file-csv", '\uf6dd');
            map.Add("fa-file-download", '\uf56d');
            map.Add("fa-file-edit", '\uf31c');
            map.Add("fa-file-excel", '\uf1c3');
            map.Add("fa-file-exclamation", '\uf31a');
            map.Add("fa-file-export", '\uf56e');
            // Four alias keys end here: "fa-file-image-o", "fa-file-photo-o", "fa-file-picture-o"
            // and "fa-file-photo". Each needs one hop, so ToUnicode returns this glyph at its
            // second map check, and ToSvgFileName looks for "file-image.svg" for all four.
            map.Add("fa-file-image", '\uf1c5');
            map.Add("fa-file-import", '\uf56f');
            map.Add("fa-file-invoice", '\uf570');
            map.Add("fa-file-invoice-dollar", '\uf571');
            map.Add("fa-file-medical", '\uf477');
            map.Add("fa-file-medical-alt", '\uf478');
            map.Add("fa-file-minus", '\uf318');
            map.Add("fa-file-pdf", '\uf1c1');
            map.Add("fa-file-plus", '\uf319');
            map.Add("fa-file-powerpoint", '\uf1c4');
            map.Add("fa-file-prescription", '\uf572');
            map.Add("fa-file-search", '\uf865');
            map.Add("fa-file-signature", '\uf573');
            map.Add("fa-file-spreadsheet", '\uf65b');
            map.Add("fa-file-times", '\uf317');
            map.Add("fa-file-upload", '\uf574');
            map.Add("fa-file-user", '\uf65c');
            map.Add("fa-file-video", '\uf1c8');
            map.Add("fa-file-word", '\uf1c2');
            map.Add("fa-files-medical", '\uf7fd');
            map.Add("fa-fill", '\uf575');
            map.Add("fa-fill-drip", '\uf576');
            map.Add("fa-film", '\uf008');
            map.Add("fa-film-alt", '\uf3a0');
            map.Add("fa-filter", '\uf0b0');
            map.Add("fa-fingerprint", '\uf577');
            map.Add("fa-fire", '\uf06d');
            map.Add("fa-fire-alt", '\uf7e4');
            map.Add("fa-fire-extinguisher", '\uf134');
            map.Add("fa-fire-smoke", '\uf74b');
            map.Add("fa-fireplace", '\uf79a');
            map.Add("fa-first-aid", '\uf479');
            // Second entry of funny, index 1. No alias entry uses this key, so ToSvgFileName maps
            // it straight to "fish.svg".
            map.Add("fa-fish", '\uf578');
            map.Add("fa-fish-cooked", '\uf7fe');
            map.Add("fa-fist-raised", '\uf6de');
            map.Add("fa-flag", '\uf024');
            map.Add("fa-flag-alt", '\uf74c');
            map.Add("fa-flag-checkered", '\uf11e');
            map.Add("fa-flag-usa", '\uf74d');
            map.Add("fa-flame", '\uf6df');
            map.Add("fa-flask", '\uf0c3');
            map.Add("fa-flask-poison", '\uf6e0');
            map.Add("fa-flask-potion", '\uf6e1');
            map.Add("fa-flower", '\uf7ff');
            map.Add("fa-flower-daffodil", '\uf800');
            map.Add("fa-flower-tulip", '\uf801');
            map.Add("fa-flushed", '\uf579');
            map.Add("fa-fog", '\uf74e');
            map.Add("fa-folder", '\uf07b');
            map.Add("fa-folder-minus", '\uf65d');
            map.Add("fa-folder-open", '\uf07c');
            map.Add("fa-folder-plus", '\uf65e');
            map.Add("fa-folder-times", '\uf65f');
            map.Add("fa-folder-tree", '\uf802');
            map.Add("fa-folders", '\uf660');
            map.Add("fa-font", '\uf031');
            map.Add("fa-font-case", '\uf866');
            map.Add("fa-football-ball", '\uf44e');
            map.Add("fa-football-helmet", '\uf44f');
            map.Add("fa-forklift", '\uf47a');
            map.Add("fa-forward", '\uf04e');
            map.Add("fa-fragile", '\uf4bb');
            map.Add("fa-french-fries", '\uf803');
            map.Add("fa-frog", '\uf52e');
            map.Add("fa-frosty-head", '\uf79b');
            map.Add("fa-frown", '\uf119');
            map.Add("fa-frown-open", '\uf57a');
            map.Add("fa-function", '\uf661');
            map.Add("fa-funnel-dollar", '\uf662');
            map.Add("fa-futbol", '\uf1e3');
            map.Add("fa-game-board", '\uf867');
            map.Add("fa-game-board-alt", '\uf868');
            map.Add("fa-gamepad", '\uf11b');
            map.Add("fa-gas-pump", '\uf52f');
            map.Add("fa-gas-pump-slash", '\uf5f4');
            map.Add("fa-gavel", '\uf0e3');
            // Target of the alias "fa-diamond". ToUnicode returns this glyph only for "fa-gem"
            // itself, because "fa-diamond" has its own map entry and stops at ToUnicode's direct
            // lookup.
            map.Add("fa-gem", '\uf3a5');
            map.Add("fa-genderless", '\uf22d');
            map.Add("fa-ghost", '\uf6e2');
            map.Add("fa-gift", '\uf06b');
            map.Add("fa-gift-card", '\uf663');
            map.Add("fa-gifts", '\uf79c');
            map.Add("fa-gingerbread-man", '\uf79d');
            // ToUnicode("fa-glass") returns this glyph directly. ToSvgFileName("fa-glass") follows
            // the alias to "fa-glass-martini", which has its own glyph further down, and looks for
            // "glass-martini.svg".
            map.Add("fa-glass", '\uf804');
            map.Add("fa-glass-champagne", '\uf79e');
            map.Add("fa-glass-cheers", '\uf79f');
            map.Add("fa-glass-citrus", '\uf869');
            map.Add("fa-glass-martini", '\uf000');
            map.Add("fa-glass-martini-alt", '\uf57b');
            map.Add("fa-glass-whiskey", '\uf7a0');
            map.Add("fa-glass-whiskey-rocks", '\uf7a1');
            map.Add("fa-glasses", '\uf530');
            map.Add("fa-glasses-alt", '\uf5f5');
            map.Add("fa-globe", '\uf0ac');
            map.Add("fa-globe-africa", '\uf57c');
            map.Add("fa-globe-americas", '\uf57d');
            map.Add("fa-globe-asia", '\uf57e');
            map.Add("fa-globe-europe", '\uf7a2');
            map.Add("fa-globe-snow", '\uf7a3');
            map.Add("fa-globe-stand", '\uf5f6');
            map.Add("fa-golf-ball", '\uf450');
            map.Add("fa-golf-club", '\uf451');
            map.Add("fa-gopuram", '\uf664');
            map.Add("fa-graduation-cap", '\uf19d');
            map.Add("fa-greater-than", '\uf531');
            map.Add("fa-greater-than-equal", '\uf532');
            map.Add("fa-grimace", '\uf57f');
            map.Add("fa-grin", '\uf580');
            map.Add("fa-grin-alt", '\uf581');
            map.Add("fa-grin-beam", '\uf582');
            map.Add("fa-grin-beam-sweat", '\uf583');
            map.Add("fa-grin-hearts", '\uf584');
            map.Add("fa-grin-squint", '\uf585');
            map.Add("fa-grin-squint-tears", '\uf586');
            map.Add("fa-grin-stars", '\uf587');
            map.Add("fa-grin-tears", '\uf588');
            map.Add("fa-grin-tongue", '\uf589');
            map.Add("fa-grin-tongue-squint", '\uf58a');
            map.Add("fa-grin-tongue-wink", '\uf58b');
            map.Add("fa-grin-wink", '\uf58c');
            map.Add("fa-grip-horizontal", '\uf58d');
            map.Add("fa-grip-lines", '\uf7a4');
            map.Add("fa-grip-lines-vertical", '\uf7a5');
            map.Add("fa-grip-vertical", '\uf58e');
            map.Add("fa-guitar", '\uf7a6');
            map.Add("fa-h-square", '\uf0fd');
            map.Add("fa-h1", '\uf313');
            map.Add("fa-h2", '\uf314');
            map.Add("fa-h3", '\uf315');
            map.Add("fa-h4", '\uf86a');
            map.Add("fa-hamburger", '\uf805');
            map.Add("fa-hammer", '\uf6e3');
            map.Add("fa-hammer-war", '\uf6e4');
            map.Add("fa-hamsa", '\uf665');
            map.Add("fa-hand-heart", '\uf4bc');
            map.Add("fa-hand-holding", '\uf4bd');
            map.Add("fa-hand-holding-box", '\uf47b');
            map.Add("fa-hand-holding-heart", '\uf4be');
            map.Add("fa-hand-holding-magic", '\uf6e5');
            map.Add("fa-hand-holding-seedling", '\uf4bf');
            map.Add("fa-hand-holding-usd", '\uf4c0');
            map.Add("fa-hand-holding-water", '\uf4c1');
            map.Add("fa-hand-lizard", '\uf258');
            map.Add("fa-hand-middle-finger", '\uf806');
            map.Add("fa-hand-paper", '\uf256');
            map.Add("fa-hand-peace", '\uf25b');
            map.Add("fa-hand-point-down", '\uf0a7');
            map.Add("fa-hand-point-left", '\uf0a5');
            map.Add("fa-hand-point-right", '\uf0a4');
            map.Add("fa-hand-point-up", '\uf0a6');
            map.Add("fa-hand-pointer", '\uf25a');
            map.Add("fa-hand-receiving", '\uf47c');
            map.Add("fa-hand-rock", '\uf255');
            map.Add("fa-hand-scissors", '\uf257');
            map.Add("fa-hand-spock", '\uf259');
            map.Add("fa-hands", '\uf4c2');
            map.Add("fa-hands-heart", '\uf4c3');
            map.Add("fa-hands-helping", '\uf4c4');
            map.Add("fa-hands-usd", '\uf4c5');
            map.Add("fa-handshake", '\uf2b5');
            map.Add("fa-handshake-alt", '\uf4c6');
            map.Add("fa-hanukiah", '\uf6e6');
            map.Add("fa-hard-hat", '\uf807');
            map.Add("fa-hashtag", '\uf292');
            map.Add("fa-hat-chef", '\uf86b');
            map.Add("fa-hat-santa", '\uf7a7');
            map.Add("fa-hat-winter", '\uf7a8');
            map.Add("fa-hat-witch", '\uf6e7');
            map.Add("fa-hat-wizard", '\uf6e8');
            map.Add("fa-haykal", '\uf666');
            map.Add("fa-hdd", '\uf0a0');
            map.Add("fa-head-side", '\uf6e9');
            map.Add("fa-head-side-brain", '\uf808');
            map.Add("fa-head-side-medical", '\uf809');
            map.Add("fa-head-vr", '\uf6ea');
            map.Add("fa-heading", '\uf1dc');
            map.Add("fa-headphones", '\uf025');
            map.Add("fa-headphones-alt", '\uf58f');
            map.Add("fa-headset", '\uf590');
            // Listed in funny at index 5, and also the target of the alias "fa-heart-o". That
            // alias lets both methods resolve "fa-heart-o" to this icon in one hop.
            map.Add("fa-heart", '\uf004');
            map.Add("fa-heart-broken", '\uf7a9');
            map.Add("fa-heart-circle", '\uf4c7');
            map.Add("fa-heart-rate", '\uf5f8');
            map.Add("fa-heart-square", '\uf4c8');
            map.Add("fa-heartbeat", '\uf21e');
            map.Add("fa-helicopter", '\uf533');
            map.Add("fa-helmet-battle", '\uf6eb');
            map.Add("fa-hexagon", '\uf312');
            map.Add("fa-highlighter", '\uf591');
            map.Add("fa-hiking", '\uf6ec');
            map.Add("fa-hippo", '\uf6ed');
            map.Add("fa-history", '\uf1da');
            map.Add("fa-hockey-mask", '\uf6ee');
            map.Add("fa-hockey-puck", '\uf453');
            map.Add("fa-hockey-sticks", '\uf454');
            map.Add("fa-holly-berry", '\uf7aa');
            map.Add("fa-home", '\uf015');
            map.Add("fa-home-alt", '\uf80a');
            map.Add("fa-home-heart", '\uf4c9');
            map.Add("fa-home-lg", '\uf80b');
            map.Add("fa-home-lg-alt", '\uf80c');
            map.Add("fa-hood-cloak", '\uf6ef');
            map.Add("fa-horizontal-rule", '\uf86c');
            map.Add("fa-horse", '\uf6f0');
            map.Add("fa-horse-head", '\uf7ab');
            map.Add("fa-hospital", '\uf0f8');
            map.Add("fa-hospital-alt", '\uf47d');
            map.Add("fa-hospital-symbol", '\uf47e');
            map.Add("fa-hospital-user", '\uf80d');
            map.Add("fa-hospitals", '\uf80e');
            map.Add("fa-hot-tub", '\uf593');
            map.Add("fa-hotdog", '\uf80f');
            // ToUnicode("fa-hotel") stops here at the direct lookup. The alias entry for
            // "fa-hotel" points to "fa-bed", so ToSvgFileName("fa-hotel") looks for "bed.svg" and
            // the same input shows two different icons.
            map.Add("fa-hotel", '\uf594');
            map.Add("fa-hourglass", '\uf254');
            map.Add("fa-hourglass-end", '\uf253');
            map.Add("fa-hourglass-half", '\uf252');
            map.Add("fa-hourglass-start", '\uf251');
            map.Add("fa-house-damage", '\uf6f1');
            map.Add("fa-house-flood", '\uf74f');
            map.Add("fa-hryvnia", '\uf6f2');
            map.Add("fa-humidity", '\uf750');
            map.Add("fa-hurricane", '\uf751');
            map.Add("fa-i-cursor", '\uf246');
            map.Add("fa-ice-cream", '\uf810');
            map.Add("fa-ice-skate", '\uf7ac');
            map.Add("fa-icicles", '\uf7ad');
            map.Add("fa-icons", '\uf86d');
            map.Add("fa-icons-alt", '\uf86e');
            map.Add("fa-id-badge", '\uf2c1');
            map.Add("fa-id-card", '\uf2c2');
            map.Add("fa-id-card-alt", '\uf47f');
            map.Add("fa-igloo", '\uf7ae');
            // Target of "fa-photo" and "fa-picture-o". Neither is a map key, so both resolve in
            // one hop to this glyph and to "image.svg".
            map.Add("fa-image", '\uf03e');
            map.Add("fa-images", '\uf302');
            map.Add("fa-inbox", '\uf01c');
            map.Add("fa-inbox-in", '\uf310');
            map.Add("fa-inbox-out", '\uf311');
            map.Add("fa-indent", '\uf03c');
            map.Add("fa-industry", '\uf275');
            map.Add("fa-industry-alt", '\uf3b3');
            map.Add("fa-infinity", '\uf534');
            map.Add("fa-info", '\uf129');
            map.Add("fa-info-circle", '\uf05a');
            map.Add("fa-info-square", '\uf30f');
            map.Add("fa-inhaler", '\uf5f9');
            map.Add("fa-integral", '\uf667');
            map.Add("fa-intersection", '\uf668');
            map.Add("fa-inventory", '\uf480');
            map.Add("fa-island-tropical", '\uf811');
            map.Add("fa-italic", '\uf033');
            map.Add("fa-jack-o-lantern", '\uf30e');
            map.Add("fa-jedi", '\uf669');
            map.Add("fa-joint", '\uf595');
            map.Add("fa-journal-whills", '\uf66a');
            map.Add("fa-kaaba", '\uf66b');
            map.Add("fa-kerning", '\uf86f');
            map.Add("fa-key", '\uf084');
            map.Add("fa-key-skeleton", '\uf6f3');
            map.Add("fa-keyboard", '\uf11c');
            map.Add("fa-keynote", '\uf66c');
            map.Add("fa-khanda", '\uf66d');
            map.Add("fa-kidneys", '\uf5fb');
            map.Add("fa-kiss", '\uf596');
            map.Add("fa-kiss-beam", '\uf597');
            map.Add("fa-kiss-wink-heart", '\uf598');
            map.Add("fa-kite", '\uf6f4');
            map.Add("fa-kiwi-bird", '\uf535');
            map.Add("fa-knife-kitchen", '\uf6f5');
            map.Add("fa-lambda", '\uf66e');
            map.Add("fa-lamp", '\uf4ca');
            map.Add("fa-landmark", '\uf66f');
            map.Add("fa-landmark-alt", '\uf752');
            map.Add("fa-language", '\uf1ab');
            map.Add("fa-laptop", '\uf109');
            map.Add("fa-laptop-code", '\uf5fc');
            map.Add("fa-laptop-medical", '\uf812');
            map.Add("fa-laugh", '\uf599');
            map.Add("fa-laugh-beam", '\uf59a');
            map.Add("fa-laugh-squint", '\uf59b');
            map.Add("fa-laugh-wink", '\uf59c');
            map.Add("fa-layer-group", '\uf5fd');
            map.Add("fa-layer-minus", '\uf5fe');
            map.Add("fa-layer-plus", '\uf5ff');
            map.Add("fa-leaf", '\uf06c');
            map.Add("fa-leaf-heart", '\uf4cb');
            map.Add("fa-leaf-maple", '\uf6f6');
            map.Add("fa-leaf-oak", '\uf6f7');
            map.Add("fa-lemon", '\uf094');
            map.Add("fa-less-than", '\uf536');
            map.Add("fa-less-than-equal", '\uf537');
            // "fa-level-down" and "fa-level-up" are map keys and also alias keys that point to
            // their "-alt" forms. ToUnicode returns these plain glyphs, and ToSvgFileName returns
            // the "-alt" file names.
            map.Add("fa-level-down", '\uf149');
            map.Add("fa-level-down-alt", '\uf3be');
            map.Add("fa-level-up", '\uf148');
            map.Add("fa-level-up-alt", '\uf3bf');
            // Four alias keys lead here: "fa-life-bouy", "fa-life-buoy", "fa-life-saver" and
            // "fa-support". None of them is in map, so ToUnicode takes one hop to this glyph, and
            // ToSvgFileName looks for "life-ring.svg" for each.
            map.Add("fa-life-ring", '\uf1cd');
            map.Add("fa-lightbulb", '\uf0eb');
            map.Add("fa-lightbulb-dollar", '\uf670');
            map.Add("fa-lightbulb-exclamation", '\uf671');
            map.Add("fa-lightbulb-on", '\uf672');
            map.Add("fa-lightbulb-slash", '\uf673');
            map.Add("fa-lights-holiday", '\uf7b2');
            map.Add("fa-line-columns", '\uf870');
            map.Add("fa-line-height", '\uf871');
            map.Add("fa-link", '\uf0c1');
            map.Add("fa-lips", '\uf600');
            map.Add("fa-lira-sign", '\uf195');
            map.Add("fa-list", '\uf03a');
            map.Add("fa-list-alt", '\uf022');
            map.Add("fa-list-ol", '\uf0cb');
            map.Add("fa-list-ul", '\uf0ca');
            map.Add("fa-location", '\uf601');
            map.Add("fa-location-arrow", '\uf124');
            map.Add("fa-location-circle", '\uf602');
            map.Add("fa-location-slash", '\uf603');
            map.Add("fa-lock", '\uf023');
            map.Add("fa-lock-alt", '\uf30d');
            map.Add("fa-lock-open", '\uf3c1');
            map.Add("fa-lock-open-alt", '\uf3c2');
            map.Add("fa-long-arrow-alt-down", '\uf309');
            map.Add("fa-long-arrow-alt-left", '\uf30a');
            map.Add("fa-long-arrow-alt-right", '\uf30b');
            map.Add("fa-long-arrow-alt-up", '\uf30c');
            map.Add("fa-long-arrow-down", '\uf175');
            map.Add("fa-long-arrow-left", '\uf177');
            map.Add("fa-long-arrow-right", '\uf178');
            map.Add("fa-long-arrow-up", '\uf176');
            map.Add("fa-loveseat", '\uf4cc');
            map.Add("fa-low-vision", '\uf2a8');
            map.Add("fa-luchador", '\uf455');
            map.Add("fa-luggage-cart", '\uf59d');
            map.Add("fa-lungs", '\uf604');
            map.Add("fa-mace", '\uf6f8');
            map.Add("fa-magic", '\uf0d0');
            map.Add("fa-magnet", '\uf076');
            map.Add("fa-mail-bulk", '\uf674');
            map.Add("fa-mailbox", '\uf813');
            map.Add("fa-male", '\uf183');
            map.Add("fa-mandolin", '\uf6f9');
            map.Add("fa-map", '\uf279');
            map.Add("fa-map-marked", '\uf59f');
            map.Add("fa-map-marked-alt", '\uf5a0');
            // This key has its own glyph for ToUnicode. Its alias entry sends ToSvgFileName to
            // "fa-map-marker-alt" and the file name "map-marker-alt.svg".
            map.Add("fa-map-marker", '\uf041');
            map.Add("fa-map-marker-alt", '\uf3c5');
            map.Add("fa-map-marker-alt-slash", '\uf605');
            map.Add("fa-map-marker-check", '\uf606');
            map.Add("fa-map-marker-edit", '\uf607');
            map.Add("fa-map-marker-exclamation", '\uf608');
            map.Add("fa-map-marker-minus", '\uf609');
            map.Add("fa-map-marker-plus", '\uf60a');
            map.Add("fa-map-marker-question", '\uf60b');
            map.Add("fa-map-marker-slash", '\uf60c');
            map.Add("fa-map-marker-smile", '\uf60d');
            map.Add("fa-map-marker-times", '\uf60e');
            map.Add("fa-map-pin", '\uf276');
            map.Add("fa-map-signs", '\uf277');
            map.Add("fa-marker", '\uf5a1');
            map.Add("fa-mars", '\uf222');
            // Funny entry at index 3. ToSvgFileName turns it into "mars-double.svg", keeping the
            // inner hyphen, because only the first three characters "fa-" are cut.
            map.Add("fa-mars-double", '\uf227');
            map.Add("fa-mars-stroke", '\uf229');
            map.Add("fa-mars-stroke-h", '\uf22b');
            map.Add("fa-mars-stroke-v", '\uf22a');
            map.Add("fa-mask", '\uf6fa');
            map.Add("fa-meat", '\uf814');
            map.Add("fa-medal", '\uf5a2');
            map.Add("fa-medkit", '\uf0fa');
            map.Add("fa-megaphone", '\uf675');
            map.Add("fa-meh", '\uf11a');
            map.Add("fa-meh-blank", '\uf5a4');
            map.Add("fa-meh-rolling-eyes", '\uf5a5');
            map.Add("fa-memory", '\uf538');
            map.Add("fa-menorah", '\uf676');
            map.Add("fa-mercury", '\uf223');
            map.Add("fa-meteor", '\uf753');
            map.Add("fa-microchip", '\uf2db');
            map.Add("fa-microphone", '\uf130');
            map.Add("fa-microphone-alt", '\uf3c9');
            map.Add("fa-microphone-alt-slash", '\uf539');
            map.Add("fa-microphone-slash", '\uf131');
            map.Add("fa-microscope", '\uf610');
            map.Add("fa-mind-share", '\uf677');
            map.Add("fa-minus", '\uf068');
            map.Add("fa-minus-circle", '\uf056');
            map.Add("fa-minus-hexagon", '\uf307');
            map.Add("fa-minus-octagon", '\uf308');
            map.Add("fa-minus-square", '\uf146');
            map.Add("fa-mistletoe", '\uf7b4');
            map.Add("fa-mitten", '\uf7b5');
            // "fa-mobile" and "fa-mobile-phone" both point to "fa-mobile-alt" in alias. Only
            // "fa-mobile" has a map entry, so ToUnicode gives this glyph for it and the
            // "fa-mobile-alt" glyph for "fa-mobile-phone". ToSvgFileName gives "mobile-alt.svg"
            // for both.
            map.Add("fa-mobile", '\uf10b');
            map.Add("fa-mobile-alt", '\uf3cd');
            map.Add("fa-mobile-android", '\uf3ce');
            map.Add("fa-mobile-android-alt", '\uf3cf');
            map.Add("fa-money-bill", '\uf0d6');
            map.Add("fa-money-bill-alt", '\uf3d1');
            map.Add("fa-money-bill-wave", '\uf53a');
            map.Add("fa-money-bill-wave-alt", '\uf53b');
            map.Add("fa-money-check", '\uf53c');
            map.Add("fa-money-check-alt", '\uf53d');
            map.Add("fa-money-check-edit", '\uf872');
            map.Add("fa-money-check-edit-alt", '\uf873');
            map.Add("fa-monitor-heart-rate", '\uf611');
            map.Add("fa-monkey", '\uf6fb');
            map.Add("fa-monument", '\uf5a6');
            map.Add("fa-moon", '\uf186');
            map.Add("fa-moon-cloud", '\uf754');
            map.Add("fa-moon-stars", '\uf755');
            map.Add("fa-mortar-pestle", '\uf5a7');
            map.Add("fa-mosque", '\uf678');
            map.Add("fa-motorcycle", '\uf21c');
            map.Add("fa-mountain", '\uf6fc');
            map.Add("fa-mountains", '\uf6fd');
            map.Add("fa-mouse-pointer", '\uf245');
            map.Add("fa-mug", '\uf874');
            map.Add("fa-mug-hot", '\uf7b6');
            map.Add("fa-mug-marshmallows", '\uf7b7');
            map.Add("fa-mug-tea", '\uf875');
            map.Add("fa-music", '\uf001');
            map.Add("fa-narwhal", '\uf6fe');
            map.Add("fa-network-wired", '\uf6ff');
            map.Add("fa-neuter", '\uf22c');
            map.Add("fa-newspaper", '\uf1ea');
            map.Add("fa-not-equal", '\uf53e');
            map.Add("fa-notes-medical", '\uf481');
            map.Add("fa-object-group", '\uf247');
            map.Add("fa-object-ungroup", '\uf248');
            map.Add("fa-octagon", '\uf306');
            map.Add("fa-oil-can", '\uf613');
            map.Add("fa-oil-temp", '\uf614');
            map.Add("fa-om", '\uf679');
            map.Add("fa-omega", '\uf67a');
            map.Add("fa-ornament", '\uf7b8');
            map.Add("fa-otter", '\uf700');
            map.Add("fa-outdent", '\uf03b');
            map.Add("fa-overline", '\uf876');
            map.Add("fa-page-break", '\uf877');
            map.Add("fa-pager", '\uf815');
            map.Add("fa-paint-brush", '\uf1fc');
            map.Add("fa-paint-brush-alt", '\uf5a9');
            map.Add("fa-paint-roller", '\uf5aa');
            map.Add("fa-palette", '\uf53f');
            map.Add("fa-pallet", '\uf482');
            map.Add("fa-pallet-alt", '\uf483');
            map.Add("fa-paper-plane", '\uf1d8');
            map.Add("fa-paperclip", '\uf0c6');
            map.Add("fa-parachute-box", '\uf4cd');
            map.Add("fa-paragraph", '\uf1dd');
            map.Add("fa-paragraph-rtl", '\uf878');
            map.Add("fa-parking", '\uf540');
            map.Add("fa-parking-circle", '\uf615');
            map.Add("fa-parking-circle-slash", '\uf616');
            map.Add("fa-parking-slash", '\uf617');
            map.Add("fa-passport", '\uf5ab');
            map.Add("fa-pastafarianism", '\uf67b');
            // ToUnicode returns this glyph for "fa-paste". ToSvgFileName reads alias first and
            // returns "clipboard.svg" for the same name.
            map.Add("fa-paste", '\uf0ea');
            map.Add("fa-pause", '\uf04c');
            map.Add("fa-pause-circle", '\uf28b');
            map.Add("fa-paw", '\uf1b0');
            map.Add("fa-paw-alt", '\uf701');
            map.Add("fa-paw-claws", '\uf702');
            map.Add("fa-peace", '\uf67c');
            map.Add("fa-pegasus", '\uf703');
            map.Add("fa-pen", '\uf304');
            map.Add("fa-pen-alt", '\uf305');
            map.Add("fa-pen-fancy", '\uf5ac');
            map.Add("fa-pen-nib", '\uf5ad');
            map.Add("fa-pen-square", '\uf14b');
            // This key has its own glyph in ToUnicode. The alias entry for "fa-pencil" redirects
            // only ToSvgFileName, to "pencil-alt.svg".
            map.Add("fa-pencil", '\uf040');
            map.Add("fa-pencil-alt", '\uf303');
            map.Add("fa-pencil-paintbrush", '\uf618');
            map.Add("fa-pencil-ruler", '\uf5ae');
            map.Add("fa-pennant", '\uf456');
            map.Add("fa-people-carry", '\uf4ce');
            map.Add("fa-pepper-hot", '\uf816');
            map.Add("fa-percent", '\uf295');
            map.Add("fa-percentage", '\uf541');
            map.Add("fa-person-booth", '\uf756');
            map.Add("fa-person-carry", '\uf4cf');
            map.Add("fa-person-dolly", '\uf4d0');
            map.Add("fa-person-dolly-empty", '\uf4d1');
            map.Add("fa-person-sign", '\uf757');
            map.Add("fa-phone", '\uf095');
            map.Add("fa-phone-alt", '\uf879');
            map.Add("fa-phone-laptop", '\uf87a');
            map.Add("fa-phone-office", '\uf67d');
            map.Add("fa-phone-plus", '\uf4d2');
            map.Add("fa-phone-slash", '\uf3dd');
            map.Add("fa-phone-square", '\uf098');
            map.Add("fa-phone-square-alt", '\uf87b');
            map.Add("fa-phone-volume", '\uf2a0');
            map.Add("fa-photo-video", '\uf87c');
            map.Add("fa-pi", '\uf67e');
            map.Add("fa-pie", '\uf705');
            map.Add("fa-pig", '\uf706');
            map.Add("fa-piggy-bank", '\uf4d3');
            map.Add("fa-pills", '\uf484');
            map.Add("fa-pizza", '\uf817');
            map.Add("fa-pizza-slice", '\uf818');
            map.Add("fa-place-of-worship", '\uf67f');
            map.Add("fa-plane", '\uf072');
            map.Add("fa-plane-alt", '\uf3de');
            map.Add("fa-plane-arrival", '\uf5af');
            map.Add("fa-plane-departure", '\uf5b0');
            map.Add("fa-play", '\uf04b');
            map.Add("fa-play-circle", '\uf144');
            map.Add("fa-plug", '\uf1e6');
            map.Add("fa-plus", '\uf067');
            map.Add("fa-plus-circle", '\uf055');
            map.Add("fa-plus-hexagon", '\uf300');
            map.Add("fa-plus-octagon", '\uf301');
            map.Add("fa-plus-square", '\uf0fe');
            map.Add("fa-podcast", '\uf2ce');
            map.Add("fa-podium", '\uf680');
            map.Add("fa-podium-star", '\uf758');
            map.Add("fa-poll", '\uf681');
            map.Add("fa-poll-h", '\uf682');
            map.Add("fa-poll-people", '\uf759');
            // Funny entry at index 2. "fa-poop" further down is a separate key and plays no part
            // in RandomFunnySvg.
            map.Add("fa-poo", '\uf2fe');
            map.Add("fa-poo-storm", '\uf75a');
            map.Add("fa-poop", '\uf619');
            map.Add("fa-popcorn", '\uf819');
            map.Add("fa-portrait", '\uf3e0');
            map.Add("fa-pound-sign", '\uf154');
            map.Add("fa-power-off", '\uf011');
            map.Add("fa-pray", '\uf683');
            map.Add("fa-praying-hands", '\uf684');
            map.Add("fa-prescription", '\uf5b1');
            map.Add("fa-prescription-bottle", '\uf485');
            map.Add("fa-prescription-bottle-alt", '\uf486');
            map.Add("fa-presentation", '\uf685');
            map.Add("fa-print", '\uf02f');
            map.Add("fa-print-search", '\uf81a');
            map.Add("fa-print-slash", '\uf686');
            map.Add("fa-procedures", '\uf487');
            map.Add("fa-project-diagram", '\uf542');
            map.Add("fa-pumpkin", '\uf707');
            map.Add("fa-puzzle-piece", '\uf12e');
            map.Add("fa-qrcode", '\uf029');
            // The fallback at the end of ToUnicode passes the literal "fa-question", so this key
            // has to match that string exactly, lower case included. ToSvgFileName's fallback
            // "question.svg" is a plain string and does not read this entry.
            map.Add("fa-question", '\uf128');
            map.Add("fa-question-circle", '\uf059');
            map.Add("fa-question-square", '\uf2fd');
            map.Add("fa-quidditch", '\uf458');
            map.Add("fa-quote-left", '\uf10d');
            map.Add("fa-quote-right", '\uf10e');
            map.Add("fa-quran", '\uf687');
            map.Add("fa-rabbit", '\uf708');
            map.Add("fa-rabbit-fast", '\uf709');
            map.Add("fa-racquet", '\uf45a');
            map.Add("fa-radiation", '\uf7b9');
            map.Add("fa-radiation-alt", '\uf7ba');
            map.Add("fa-rainbow", '\uf75b');
            map.Add("fa-raindrops", '\uf75c');
            map.Add("fa-ram", '\uf70a');
            map.Add("fa-ramp-loading", '\uf4d4');
            map.Add("fa-random", '\uf074');
            map.Add("fa-receipt", '\uf543');
            map.Add("fa-rectangle-landscape", '\uf2fa');
            map.Add("fa-rectangle-portrait", '\uf2fb');
            map.Add("fa-rectangle-wide", '\uf2fc');
            map.Add("fa-recycle", '\uf1b8');
            // Target of the aliases "fa-repeat" and "fa-rotate-right". Only "fa-rotate-right"
            // reaches this glyph in ToUnicode, since "fa-repeat" has its own map entry.
            // ToSvgFileName gives "redo.svg" for both.
            map.Add("fa-redo", '\uf01e');
            map.Add("fa-redo-alt", '\uf2f9');
            map.Add("fa-registered", '\uf25d');
            map.Add("fa-remove-format", '\uf87d');
            // ToUnicode("fa-repeat") returns this glyph. ToSvgFileName("fa-repeat") follows the
            // alias to "fa-redo".
            map.Add("fa-repeat", '\uf363');
            map.Add("fa-repeat-1", '\uf365');
            map.Add("fa-repeat-1-alt", '\uf366');
            map.Add("fa-repeat-alt", '\uf364');
            map.Add("fa-reply", '\uf3e5');
            map.Add("fa-reply-all", '\uf122');
            map.Add("fa-republican", '\uf75e');
            map.Add("fa-restroom", '\uf7bd');
            map.Add("fa-retweet", '\uf079');
            map.Add("fa-retweet-alt", '\uf361');
            map.Add("fa-ribbon", '\uf4d6');
            map.Add("fa-ring", '\uf70b');
            map.Add("fa-rings-wedding", '\uf81b');
            map.Add("fa-road", '\uf018');
            map.Add("fa-robot", '\uf544');
            map.Add("fa-rocket", '\uf135');
            map.Add("fa-route", '\uf4d7');
            map.Add("fa-route-highway", '\uf61a');
            map.Add("fa-route-interstate", '\uf61b');
            map.Add("fa-rss", '\uf09e');
            map.Add("fa-rss-square", '\uf143');
            map.Add("fa-ruble-sign", '\uf158');
            map.Add("fa-ruler", '\uf545');
            map.Add("fa-ruler-combined", '\uf546');
            map.Add("fa-ruler-horizontal", '\uf547');
            map.Add("fa-ruler-triangle", '\uf61c');
            map.Add("fa-ruler-vertical", '\uf548');
            map.Add("fa-running", '\uf70c');
            map.Add("fa-rupee-sign", '\uf156');
            map.Add("fa-rv", '\uf7be');
            map.Add("fa-sack", '\uf81c');
            map.Add("fa-sack-dollar", '\uf81d');
            map.Add("fa-sad-cry", '\uf5b3');
            map.Add("fa-sad-tear", '\uf5b4');
            map.Add("fa-salad", '\uf81e');
            map.Add("fa-sandwich", '\uf81f');
            map.Add("fa-satellite", '\uf7bf');
            map.Add("fa-satellite-dish", '\uf7c0');
            map.Add("fa-sausage", '\uf820');
            map.Add("fa-save", '\uf0c7');
            map.Add("fa-scalpel", '\uf61d');
            map.Add("fa-scalpel-path", '\uf61e');
            map.Add("fa-scanner", '\uf488');
            map.Add("fa-scanner-keyboard", '\uf489');
            map.Add("fa-scanner-touchscreen", '\uf48a');
            map.Add("fa-scarecrow", '\uf70d');
            map.Add("fa-scarf", '\uf7c1');
            map.Add("fa-school", '\uf549');
            map.Add("fa-screwdriver", '\uf54a');
            map.Add("fa-scroll", '\uf70e');
            map.Add("fa-scroll-old", '\uf70f');
            map.Add("fa-scrubber", '\uf2f8');
            map.Add("fa-scythe", '\uf710');
            map.Add("fa-sd-card", '\uf7c2');
            map.Add("fa-search", '\uf002');
            map.Add("fa-search-dollar", '\uf688');
            map.Add("fa-search-location", '\uf689');
            map.Add("fa-search-minus", '\uf010');
            map.Add("fa-search-plus", '\uf00e');
            map.Add("fa-seedling", '\uf4d8');
            map.Add("fa-send-back", '\uf87e');
            map.Add("fa-send-backward", '\uf87f');
            map.Add("fa-server", '\uf233');
            map.Add("fa-shapes", '\uf61f');
            map.Add("fa-share", '\uf064');
            map.Add("fa-share-all", '\uf367');
            map.Add("fa-share-alt", '\uf1e0');
            map.Add("fa-share-alt-square", '\uf1e1');
            map.Add("fa-share-square", '\uf14d');
            map.Add("fa-sheep", '\uf711');
            map.Add("fa-shekel-sign", '\uf20b');
            // This key has its own glyph for ToUnicode. ToSvgFileName follows the alias for
            // "fa-shield" to "fa-shield-alt" and looks for "shield-alt.svg".
            map.Add("fa-shield", '\uf132');
            map.Add("fa-shield-alt", '\uf3ed');
            map.Add("fa-shield-check", '\uf2f7');
            map.Add("fa-shield-cross", '\uf712');
            map.Add("fa-ship", '\uf21a');
            map.Add("fa-shipping-fast", '\uf48b');
            map.Add("fa-shipping-timed", '\uf48c');
            map.Add("fa-shish-kebab", '\uf821');
            map.Add("fa-shoe-prints", '\uf54b');
            map.Add("fa-shopping-bag", '\uf290');
            map.Add("fa-shopping-basket", '\uf291');
            map.Add("fa-shopping-cart", '\uf07a');
            map.Add("fa-shovel", '\uf713');
            map.Add("fa-shovel-snow", '\uf7c3');
            map.Add("fa-shower", '\uf2cc');
            map.Add("fa-shredder", '\uf68a');
            map.Add("fa-shuttle-van", '\uf5b6');
            map.Add("fa-shuttlecock", '\uf45b');
            map.Add("fa-sickle", '\uf822');
            map.Add("fa-sigma", '\uf68b');
            map.Add("fa-sign", '\uf4d9');
            // "fa-sign-in" and "fa-sign-out" are each a map key and an alias key pointing to their
            // "-alt" forms. ToUnicode uses these glyphs, and ToSvgFileName uses "sign-in-alt.svg"
            // and "sign-out-alt.svg".
            map.Add("fa-sign-in", '\uf090');
            map.Add("fa-sign-in-alt", '\uf2f6');
            map.Add("fa-sign-language", '\uf2a7');
            map.Add("fa-sign-out", '\uf08b');
            map.Add("fa-sign-out-alt", '\uf2f5');
            map.Add("fa-signal", '\uf012');
            map.Add("fa-signal-1", '\uf68c');
            map.Add("fa-signal-2", '\uf68d');
            map.Add("fa-signal-3", '\uf68e');
            map.Add("fa-signal-4", '\uf68f');
            map.Add("fa-signal-alt", '\uf690');
            map.Add("fa-signal-alt-1", '\uf691');
            map.Add("fa-signal-alt-2", '\uf692');
            map.Add("fa-signal-alt-3", '\uf693');
            map.Add("fa-signal-alt-slash", '\uf694');
            map.Add("fa-signal-slash", '\uf695');
            map.Add("fa-signature", '\uf5b7');
            map.Add("fa-sim-card", '\uf7c4');
            map.Add("fa-sitemap", '\uf0e8');
            map.Add("fa-skating", '\uf7c5');
            map.Add("fa-skeleton", '\uf620');
            map.Add("fa-ski-jump", '\uf7c7');
            map.Add("fa-ski-lift", '\uf7c8');
            map.Add("fa-skiing", '\uf7c9');
            map.Add("fa-skiing-nordic", '\uf7ca');
            map.Add("fa-skull", '\uf54c');
            map.Add("fa-skull-crossbones", '\uf714');
            map.Add("fa-slash", '\uf715');
            map.Add("fa-sledding", '\uf7cb');
            map.Add("fa-sleigh", '\uf7cc');
            map.Add("fa-sliders-h", '\uf1de');
            map.Add("fa-sliders-h-square", '\uf3f0');
            map.Add("fa-sliders-v", '\uf3f1');
            map.Add("fa-sliders-v-square", '\uf3f2');
            map.Add("fa-smile", '\uf118');
            map.Add("fa-smile-beam", '\uf5b8');
            map.Add("fa-smile-plus", '\uf5b9');
            map.Add("fa-smile-wink", '\uf4da');
            map.Add("fa-smog", '\uf75f');
            map.Add("fa-smoke", '\uf760');
            map.Add("fa-smoking", '\uf48d');
            map.Add("fa-smoking-ban", '\uf54d');
            map.Add("fa-sms", '\uf7cd');
            map.Add("fa-snake", '\uf716');
            map.Add("fa-snooze", '\uf880');
            map.Add("fa-snow-blowing", '\uf761');
            map.Add("fa-snowboarding", '\uf7ce');
            map.Add("fa-snowflake", '\uf2dc');
            map.Add("fa-snowflakes", '\uf7cf');
            map.Add("fa-snowman", '\uf7d0');
            map.Add("fa-snowmobile", '\uf7d1');
            map.Add("fa-snowplow", '\uf7d2');
            map.Add("fa-socks", '\uf696');
            map.Add("fa-solar-panel", '\uf5ba');
            map.Add("fa-sort", '\uf0dc');
            map.Add("fa-sort-alpha-down", '\uf15d');
            map.Add("fa-sort-alpha-down-alt", '\uf881');
            map.Add("fa-sort-alpha-up", '\uf15e');
            map.Add("fa-sort-alpha-up-alt", '\uf882');
            map.Add("fa-sort-alt", '\uf883');
            map.Add("fa-sort-amount-down", '\uf160');
            map.Add("fa-sort-amount-down-alt", '\uf884');
            map.Add("fa-sort-amount-up", '\uf161');
            map.Add("fa-sort-amount-up-alt", '\uf885');
            map.Add("fa-sort-down", '\uf0dd');
            map.Add("fa-sort-numeric-down", '\uf162');
            map.Add("fa-sort-numeric-down-alt", '\uf886');
            map.Add("fa-sort-numeric-up", '\uf163');
            map.Add("fa-sort-numeric-up-alt", '\uf887');
            map.Add("fa-sort-shapes-down", '\uf888');
            map.Add("fa-sort-shapes-down-alt", '\uf889');
            map.Add("fa-sort-shapes-up", '\uf88a');
            map.Add("fa-sort-shapes-up-alt", '\uf88b');
            map.Add("fa-sort-size-down", '\uf88c');
            map.Add("fa-sort-size-down-alt", '\uf88d');
            map.Add("fa-sort-size-up", '\uf88e');
            map.Add("fa-sort-size-up-alt", '\uf88f');
            map.Add("fa-sort-up", '\uf0de');
            map.Add("fa-soup", '\uf823');
            map.Add("fa-spa", '\uf5bb');
            map.Add("fa-space-shuttle", '\uf197');
            map.Add("fa-spade", '\uf2f4');
            map.Add("fa-sparkles", '\uf890');
            map.Add("fa-spell-check", '\uf891');
            map.Add("fa-spider", '\uf717');
            map.Add("fa-spider-black-widow", '\uf718');
            map.Add("fa-spider-web", '\uf719');
            map.Add("fa-spinner", '\uf110');
            map.Add("fa-spinner-third", '\uf3f4');
            map.Add("fa-splotch", '\uf5bc');
            map.Add("fa-spray-can", '\uf5bd');
            map.Add("fa-square", '\uf0c8');
            map.Add("fa-square-full", '\uf45c');
            map.Add("fa-square-root", '\uf697');
            map.Add("fa-square-root-alt", '\uf698');
            map.Add("fa-squirrel", '\uf71a');
            map.Add("fa-staff", '\uf71b');
            map.Add("fa-stamp", '\uf5bf');
            map.Add("fa-star", '\uf005');
            map.Add("fa-star-and-crescent", '\uf699');
            map.Add("fa-star-christmas", '\uf7d4');
            map.Add("fa-star-exclamation", '\uf2f3');
            map.Add("fa-star-half", '\uf089');
            map.Add("fa-star-half-alt", '\uf5c0');
            map.Add("fa-star-of-david", '\uf69a');
            map.Add("fa-star-of-life", '\uf621');
            map.Add("fa-stars", '\uf762');
            map.Add("fa-steak", '\uf824');
            map.Add("fa-steering-wheel", '\uf622');
            map.Add("fa-step-backward", '\uf048');
            map.Add("fa-step-forward", '\uf051');
            map.Add("fa-stethoscope", '\uf0f1');
            map.Add("fa-sticky-note", '\uf249');
            map.Add("fa-stocking", '\uf7d5');
            map.Add("fa-stomach", '\uf623');
            map.Add("fa-stop", '\uf04d');
            map.Add("fa-stop-circle", '\uf28d');
            map.Add("fa-stopwatch", '\uf2f2');
            map.Add("fa-store", '\uf54e');
            map.Add("fa-store-alt", '\uf54f');
            map.Add("fa-stream", '\uf550');
            map.Add("fa-street-view", '\uf21d');
            map.Add("fa-stretcher", '\uf825');
            map.Add("fa-strikethrough", '\uf0cc');
            map.Add("fa-stroopwafel", '\uf551');
            map.Add("fa-subscript", '\uf12c');
            map.Add("fa-subway", '\uf239');
            map.Add("fa-suitcase", '\uf0f2');
            map.Add("fa-suitcase-rolling", '\uf5c1');
            map.Add("fa-sun", '\uf185');
            map.Add("fa-sun-cloud", '\uf763');
            map.Add("fa-sun-dust", '\uf764');
            map.Add("fa-sun-haze", '\uf765');
            map.Add("fa-sunglasses", '\uf892');
            map.Add("fa-sunrise", '\uf766');
            map.Add("fa-sunset", '\uf767');
            map.Add("fa-superscript", '\uf12b');
            map.Add("fa-surprise", '\uf5c2');
            map.Add("fa-swatchbook", '\uf5c3');
            map.Add("fa-swimmer", '\uf5c4');
            map.Add("fa-swimming-pool", '\uf5c5');
            map.Add("fa-sword", '\uf71c');
            map.Add("fa-swords", '\uf71d');
            map.Add("fa-synagogue", '\uf69b');
            map.Add("fa-sync", '\uf021');
            map.Add("fa-sync-alt", '\uf2f1');
            map.Add("fa-syringe", '\uf48e');
            map.Add("fa-table", '\uf0ce');
            map.Add("fa-table-tennis", '\uf45d');
            // This key splits between the methods. ToUnicode returns this glyph, and ToSvgFileName
            // follows the alias to "fa-tablet-alt".
            map.Add("fa-tablet", '\uf10a');
            map.Add("fa-tablet-alt", '\uf3fa');
            map.Add("fa-tablet-android", '\uf3fb');
            map.Add("fa-tablet-android-alt", '\uf3fc');
            map.Add("fa-tablet-rugged", '\uf48f');
            map.Add("fa-tablets", '\uf490');
            // Both "fa-tachometer" and "fa-dashboard" are alias keys for "fa-tachometer-alt". Only
            // "fa-tachometer" is also in map, so ToUnicode gives this glyph for it, but the
            // "fa-tachometer-alt" glyph for "fa-dashboard".
            map.Add("fa-tachometer", '\uf0e4');
            map.Add("fa-tachometer-alt", '\uf3fd');
            map.Add("fa-tachometer-alt-average", '\uf624');
            map.Add("fa-tachometer-alt-fast", '\uf625');
            map.Add("fa-tachometer-alt-fastest", '\uf626');
            map.Add("fa-tachometer-alt-slow", '\uf627');
            map.Add("fa-tachometer-alt-slowest", '\uf628');
            map.Add("fa-tachometer-average", '\uf629');
            map.Add("fa-tachometer-fast", '\uf62a');
            map.Add("fa-tachometer-fastest", '\uf62b');
            map.Add("fa-tachometer-slow", '\uf62c');
            map.Add("fa-tachometer-slowest", '\uf62d');
            map.Add("fa-taco", '\uf826');
            map.Add("fa-tag", '\uf02b');
            map.Add("fa-tags", '\uf02c');
            map.Add("fa-tally", '\uf69c');
            map.Add("fa-tanakh", '\uf827');
            map.Add("fa-tape", '\uf4db');
            map.Add("fa-tasks", '\uf0ae');
            map.Add("fa-tasks-alt", '\uf828');
            map.Add("fa-taxi", '\uf1ba');
            map.Add("fa-teeth", '\uf62e');
            map.Add("fa-teeth-open", '\uf62f');
            map.Add("fa-temperature-frigid", '\uf768');
            map.Add("fa-temperature-high", '\uf769');
            map.Add("fa-temperature-hot", '\uf76a');
            map.Add("fa-temperature-low", '\uf76b');
            map.Add("fa-tenge", '\uf7d7');
            map.Add("fa-tennis-ball", '\uf45e');
            map.Add("fa-terminal", '\uf120');
            map.Add("fa-text", '\uf893');
            map.Add("fa-text-height", '\uf034');
            map.Add("fa-text-size", '\uf894');
            map.Add("fa-text-width", '\uf035');
            map.Add("fa-th", '\uf00a');
            map.Add("fa-th-large", '\uf009');
            map.Add("fa-th-list", '\uf00b');
            map.Add("fa-theater-masks", '\uf630');
            // "fa-thermometer" is a map key and an alias key pointing to "fa-thermometer-full".
            // ToUnicode returns this glyph, and ToSvgFileName returns "thermometer-full.svg".
            map.Add("fa-thermometer", '\uf491');
            map.Add("fa-thermometer-empty", '\uf2cb');
            map.Add("fa-thermometer-full", '\uf2c7');
            map.Add("fa-thermometer-half", '\uf2c9');
            map.Add("fa-thermometer-quarter", '\uf2ca');
            map.Add("fa-thermometer-three-quarters", '\uf2c8');
            map.Add("fa-theta", '\uf69e');
            map.Add("fa-thumbs-down", '\uf165');
            map.Add("fa-thumbs-up", '\uf164');
            map.Add("fa-thumbtack", '\uf08d');
            map.Add("fa-thunderstorm", '\uf76c');
            map.Add("fa-thunderstorm-moon", '\uf76d');
            map.Add("fa-thunderstorm-sun", '\uf76e');
            // ToUnicode returns this glyph at its direct lookup. ToSvgFileName goes through the
            // alias to "fa-ticket-alt".
            map.Add("fa-ticket", '\uf145');
            map.Add("fa-ticket-alt", '\uf3ff');
            map.Add("fa-tilde", '\uf69f');
            // "fa-close" and "fa-remove" both point here. Neither is a map key, so ToUnicode
            // reaches this glyph in one hop and ToSvgFileName gives "times.svg".
            map.Add("fa-times", '\uf00d');
            map.Add("fa-times-circle", '\uf057');
            map.Add("fa-times-hexagon", '\uf2ee');
            map.Add("fa-times-octagon", '\uf2f0');
            map.Add("fa-times-square", '\uf2d3');
            map.Add("fa-tint", '\uf043');
            map.Add("fa-tint-slash", '\uf5c7');
            map.Add("fa-tire", '\uf631');
            map.Add("fa-tire-flat", '\uf632');
            map.Add("fa-tire-pressure-warning", '\uf633');
            map.Add("fa-tire-rugged", '\uf634');
            map.Add("fa-tired", '\uf5c8');
            map.Add("fa-toggle-off", '\uf204');
            map.Add("fa-toggle-on", '\uf205');
            map.Add("fa-toilet", '\uf7d8');
            map.Add("fa-toilet-paper", '\uf71e');
            map.Add("fa-toilet-paper-alt", '\uf71f');
            map.Add("fa-tombstone", '\uf720');
            map.Add("fa-tombstone-alt", '\uf721');
            map.Add("fa-toolbox", '\uf552');
            map.Add("fa-tools", '\uf7d9');
            map.Add("fa-tooth", '\uf5c9');
            map.Add("fa-toothbrush", '\uf635');
            map.Add("fa-torah", '\uf6a0');
            map.Add("fa-torii-gate", '\uf6a1');
            map.Add("fa-tornado", '\uf76f');
            map.Add("fa-tractor", '\uf722');
            map.Add("fa-trademark", '\uf25c');
            map.Add("fa-traffic-cone", '\uf636');
            map.Add("fa-traffic-light", '\uf637');
            map.Add("fa-traffic-light-go", '\uf638');
            map.Add("fa-traffic-light-slow", '\uf639');
            map.Add("fa-traffic-light-stop", '\uf63a');
            map.Add("fa-train", '\uf238');
            map.Add("fa-tram", '\uf7da');
            map.Add("fa-transgender", '\uf224');
            map.Add("fa-transgender-alt", '\uf225');
            // ToUnicode("fa-trash") returns this glyph, but ToUnicode("fa-trash-o") returns the
            // "fa-trash-alt" glyph. "fa-trash-o" is not a map key, so its alias hop is used.
            // ToSvgFileName gives "trash-alt.svg" for both names.
            map.Add("fa-trash", '\uf1f8');
            map.Add("fa-trash-alt", '\uf2ed');
            map.Add("fa-trash-restore", '\uf829');
            map.Add("fa-trash-restore-alt", '\uf82a');
            map.Add("fa-trash-undo", '\uf895');
            map.Add("fa-trash-undo-alt", '\uf896');
            map.Add("fa-treasure-chest", '\uf723');
            map.Add("fa-tree", '\uf1bb');
            map.Add("fa-tree-alt", '\uf400');
            map.Add("fa-tree-christmas", '\uf7db');
            map.Add("fa-tree-decorated", '\uf7dc');
            map.Add("fa-tree-large", '\uf7dd');
            map.Add("fa-tree-palm", '\uf82b');
            map.Add("fa-trees", '\uf724');
            map.Add("fa-triangle", '\uf2ec');
            map.Add("fa-trophy", '\uf091');
            map.Add("fa-trophy-alt", '\uf2eb');
            map.Add("fa-truck", '\uf0d1');
            map.Add("fa-truck-container", '\uf4dc');
            map.Add("fa-truck-couch", '\uf4dd');
            map.Add("fa-truck-loading", '\uf4de');
            map.Add("fa-truck-monster", '\uf63b');
            map.Add("fa-truck-moving", '\uf4df');
            map.Add("fa-truck-pickup", '\uf63c');
            map.Add("fa-truck-plow", '\uf7de');
            map.Add("fa-truck-ramp", '\uf4e0');
            map.Add("fa-tshirt", '\uf553');
            map.Add("fa-tty", '\uf1e4');
            map.Add("fa-turkey", '\uf725');
            map.Add("fa-turtle", '\uf726');
            map.Add("fa-tv", '\uf26c');
            map.Add("fa-tv-retro", '\uf401');
            map.Add("fa-umbrella", '\uf0e9');
            map.Add("fa-umbrella-beach", '\uf5ca');
            map.Add("fa-underline", '\uf0cd');
            // Target of the alias "fa-rotate-left", which has no map entry. Both methods resolve
            // that name in one hop to this icon.
            map.Add("fa-undo", '\uf0e2');
            map.Add("fa-undo-alt", '\uf2ea');
            map.Add("fa-unicorn", '\uf727');
            map.Add("fa-union", '\uf6a2');
            map.Add("fa-universal-access", '\uf29a');
            // Target of "fa-bank" and "fa-institution". Both resolve in one hop, to this glyph and
            // to "university.svg".
            map.Add("fa-university", '\uf19c');
            map.Add("fa-unlink", '\uf127');
            map.Add("fa-unlock", '\uf09c');
            map.Add("fa-unlock-alt", '\uf13e');
            map.Add("fa-upload", '\uf093');
            map.Add("fa-usd-circle", '\uf2e8');
            map.Add("fa-usd-square", '\uf2e9');
            map.Add("fa-user", '\uf007');
            map.Add("fa-user-alt", '\uf406');
            map.Add("fa-user-alt-slash", '\uf4fa');
            map.Add("fa-user-astronaut", '\uf4fb');
            map.Add("fa-user-chart", '\uf6a3');
            map.Add("fa-user-check", '\uf4fc');
            map.Add("fa-user-circle", '\uf2bd');
            map.Add("fa-user-clock", '\uf4fd');
            map.Add("fa-user-cog", '\uf4fe');
            map.Add("fa-user-crown", '\uf6a4');
            map.Add("fa-user-edit", '\uf4ff');
            map.Add("fa-user-friends", '\uf500');
            map.Add("fa-user-graduate", '\uf501');
            map.Add("fa-user-hard-hat", '\uf82c');
            map.Add("fa-user-headset", '\uf82d');
            map.Add("fa-user-injured", '\uf728');
            map.Add("fa-user-lock", '\uf502');
            map.Add("fa-user-md", '\uf0f0');
            map.Add("fa-user-md-chat", '\uf82e');
            map.Add("fa-user-minus", '\uf503');
            map.Add("fa-user-ninja", '\uf504');
            map.Add("fa-user-nurse", '\uf82f');
            map.Add("fa-user-plus", '\uf234');
            map.Add("fa-user-secret", '\uf21b');
            map.Add("fa-user-shield", '\uf505');
            map.Add("fa-user-slash", '\uf506');
            map.Add("fa-user-tag", '\uf507');
            map.Add("fa-user-tie", '\uf508');
            map.Add("fa-user-times", '\uf235');
            map.Add("fa-users", '\uf0c0');
            map.Add("fa-users-class", '\uf63d');
            map.Add("fa-users-cog", '\uf509');
            map.Add("fa-users-crown", '\uf6a5');
            map.Add("fa-users-medical", '\uf830');
            map.Add("fa-utensil-fork", '\uf2e3');
            map.Add("fa-utensil-knife", '\uf2e4');
            map.Add("fa-utensil-spoon", '\uf2e5');
            map.Add("fa-utensils", '\uf2e7');
            map.Add("fa-utensils-alt", '\uf2e6');
            map.Add("fa-value-absolute", '\uf6a6');
            map.Add("fa-vector-square", '\uf5cb');
            map.Add("fa-venus", '\uf221');
            map.Add("fa-venus-double", '\uf226');
            map.Add("fa-venus-mars", '\uf228');
            map.Add("fa-vial", '\uf492');
            map.Add("fa-vials", '\uf493');
            map.Add("fa-video", '\uf03d');
            map.Add("fa-video-plus", '\uf4e1');
            map.Add("fa-video-slash", '\uf4e2');
            map.Add("fa-vihara", '\uf6a7');
            map.Add("fa-voicemail", '\uf897');
            map.Add("fa-volcano", '\uf770');
            map.Add("fa-volleyball-ball", '\uf45f');
            map.Add("fa-volume", '\uf6a8');
            map.Add("fa-volume-down", '\uf027');
            map.Add("fa-volume-mute", '\uf6a9');
            map.Add("fa-volume-off", '\uf026');
            map.Add("fa-volume-slash", '\uf2e2');
            map.Add("fa-volume-up", '\uf028');
            map.Add("fa-vote-nay", '\uf771');
            map.Add("fa-vote-yea", '\uf772');
            map.Add("fa-vr-cardboard", '\uf729');
            map.Add("fa-walker", '\uf831');
            map.Add("fa-walking", '\uf554');
            map.Add("fa-wallet", '\uf555');
            map.Add("fa-wand", '\uf72a');
            map.Add("fa-wand-magic", '\uf72b');
            map.Add("fa-warehouse", '\uf494');
            map.Add("fa-warehouse-alt", '\uf495');
            map.Add("fa-washer", '\uf898');
            map.Add("fa-watch", '\uf2e1');
            map.Add("fa-watch-fitness", '\uf63e');
            map.Add("fa-water", '\uf773');
            map.Add("fa-water-lower", '\uf774');
            map.Add("fa-water-rise", '\uf775');
            map.Add("fa-wave-sine", '\uf899');
            map.Add("fa-wave-square", '\uf83e');
            map.Add("fa-wave-triangle", '\uf89a');
            map.Add("fa-webcam", '\uf832');
            map.Add("fa-webcam-slash", '\uf833');
            map.Add("fa-weight", '\uf496');
            map.Add("fa-weight-hanging", '\uf5cd');
            map.Add("fa-whale", '\uf72c');
            map.Add("fa-wheat", '\uf72d');
            map.Add("fa-wheelchair", '\uf193');
            map.Add("fa-whistle", '\uf460');
            map.Add("fa-wifi", '\uf1eb');
            map.Add("fa-wifi-1", '\uf6aa');
            map.Add("fa-wifi-2", '\uf6ab');
            map.Add("fa-wifi-slash", '\uf6ac');
            map.Add("fa-wind", '\uf72e');
            map.Add("fa-wind-turbine", '\uf89b');
            map.Add("fa-wind-warning", '\uf776');
            map.Add("fa-window", '\uf40e');
            map.Add("fa-window-alt", '\uf40f');
            map.Add("fa-window-close", '\uf410');
            map.Add("fa-window-maximize", '\uf2d0');
            map.Add("fa-window-minimize", '\uf2d1');
            map.Add("fa-window-restore", '\uf2d2');
            map.Add("fa-windsock", '\uf777');
            map.Add("fa-wine-bottle", '\uf72f');
            map.Add("fa-wine-glass", '\uf4e3');
            map.Add("fa-wine-glass-alt", '\uf5ce');
            map.Add("fa-won-sign", '\uf159');
            map.Add("fa-wreath", '\uf7e2');
            map.Add("fa-wrench", '\uf0ad');
            map.Add("fa-x-ray", '\uf497');
            // Four alias keys end here: "fa-cny", "fa-jpy", "fa-rmb" and "fa-yen". None is a map
            // key, so each takes one hop in either method.
            map.Add("fa-yen-sign", '\uf157');
            map.Add("fa-yin-yang", '\uf6ad');
            #endregion
            #region alias
            // Keys are old or alternative names; values are the names to use instead. A key may
            // also be a map key, as with "fa-calendar" or "fa-trash". In that case ToUnicode uses
            // the key's own glyph while ToSvgFileName follows the alias. Targets do not have to be
            // map keys. A target without one gives the "fa-question" glyph in ToUnicode but can
            // still match an embedded SVG in ToSvgFileName.
            alias.Add("fa-address-book-o", "fa-address-book");
            alias.Add("fa-address-card-o", "fa-address-card");
            // Older names of the form "x-chart" point at the newer "chart-x" names.
            // "fa-area-chart" is not in map, so it resolves in one hop to "fa-chart-area", a map
            // key, in both methods.
            alias.Add("fa-area-chart", "fa-chart-area");
            // The "-o-" here sits in the middle of the name, not at its end, so ToUnicode's suffix
            // strip does not apply. Without this entry "fa-arrow-circle-o-down" would miss every
            // check and end at the "fa-question" fallback.
            alias.Add("fa-arrow-circle-o-down", "fa-arrow-alt-circle-down");
            alias.Add("fa-arrow-circle-o-left", "fa-arrow-alt-circle-left");
            alias.Add("fa-arrow-circle-o-right", "fa-arrow-alt-circle-right");
            alias.Add("fa-arrow-circle-o-up", "fa-arrow-alt-circle-up");
            // "fa-arrows" and "fa-arrows-alt" are both map keys and both alias keys, and they
            // chain. ToSvgFileName turns "fa-arrows" into "fa-arrows-alt" and then
            // "fa-expand-arrows-alt", while ToUnicode returns the glyph map holds for "fa-arrows"
            // itself.
            alias.Add("fa-arrows", "fa-arrows-alt");
            alias.Add("fa-arrows-alt", "fa-expand-arrows-alt");
            alias.Add("fa-arrows-h", "fa-arrows-alt-h");
            alias.Add("fa-arrows-v", "fa-arrows-alt-v");
            alias.Add("fa-asl-interpreting", "fa-american-sign-language-interpreting");
            alias.Add("fa-automobile", "fa-car");
            alias.Add("fa-bank", "fa-university");
            // Explicit "-o" keys matter for ToSvgFileName, which does not strip the suffix.
            // ToUnicode would reach "fa-chart-bar" from "fa-bar-chart-o" even without this entry,
            // by stripping "-o" and then following "fa-bar-chart".
            alias.Add("fa-bar-chart-o", "fa-chart-bar");
            alias.Add("fa-bar-chart", "fa-chart-bar");
            alias.Add("fa-bathtub", "fa-bath");
            // "fa-battery" and "fa-battery-4" share a target. Repeated values are allowed; only
            // keys must be unique.
            alias.Add("fa-battery", "fa-battery-full");
            // The numbered battery names map 0 to empty, 1 to quarter, 2 to half, 3 to
            // three-quarters and 4 to full. None of the numbered keys is in map, so both methods
            // take exactly one hop.
            alias.Add("fa-battery-0", "fa-battery-empty");
            alias.Add("fa-battery-1", "fa-battery-quarter");
            alias.Add("fa-battery-2", "fa-battery-half");
            alias.Add("fa-battery-3", "fa-battery-three-quarters");
            alias.Add("fa-battery-4", "fa-battery-full");
            alias.Add("fa-bell-o", "fa-bell");
            alias.Add("fa-bell-slash-o", "fa-bell-slash");
            // "fa-bitbucket" has no entry in map, so ToUnicode("fa-bitbucket-square") logs an
            // error and returns the "fa-question" glyph. ToSvgFileName gives "bitbucket.svg" if
            // that resource is embedded, otherwise "question.svg".
            alias.Add("fa-bitbucket-square", "fa-bitbucket");
            // "fa-btc" is neither a map key nor an alias key. ToUnicode("fa-bitcoin") logs
            // "fa-btc" as not found and returns the "fa-question" glyph. ToSvgFileName gives
            // "btc.svg" only if that resource is embedded.
            alias.Add("fa-bitcoin", "fa-btc");
            alias.Add("fa-bookmark-o", "fa-bookmark");
            alias.Add("fa-building-o", "fa-building");
            alias.Add("fa-cab", "fa-taxi");
            alias.Add("fa-calendar-check-o", "fa-calendar-check");
            alias.Add("fa-calendar-minus-o", "fa-calendar-minus");
            alias.Add("fa-calendar-o", "fa-calendar");
            alias.Add("fa-calendar-plus-o", "fa-calendar-plus");
            alias.Add("fa-calendar-times-o", "fa-calendar-times");
            alias.Add("fa-calendar", "fa-calendar-alt");
            alias.Add("fa-caret-square-o-down", "fa-caret-square-down");
            alias.Add("fa-caret-square-o-left", "fa-caret-square-left");
            alias.Add("fa-caret-square-o-right", "fa-caret-square-right");
            alias.Add("fa-caret-square-o-up", "fa-caret-square-up");
            alias.Add("fa-cc", "fa-closed-captioning");
            alias.Add("fa-chain-broken", "fa-unlink");
            alias.Add("fa-chain", "fa-link");
            alias.Add("fa-check-circle-o", "fa-check-circle");
            alias.Add("fa-check-square-o", "fa-check-square");
            // Another name with "-o-" inside rather than at the end. Only this explicit entry lets
            // either method resolve "fa-circle-o-notch".
            alias.Add("fa-circle-o-notch", "fa-circle-notch");
            alias.Add("fa-clock-o", "fa-clock");
            alias.Add("fa-close", "fa-times");
            alias.Add("fa-cloud-download", "fa-cloud-download-alt");
            alias.Add("fa-cloud-upload", "fa-cloud-upload-alt");
            alias.Add("fa-cny", "fa-yen-sign");
            alias.Add("fa-code-fork", "fa-code-branch");
            alias.Add("fa-comment-o", "fa-comment");
            // "fa-commenting-o" and "fa-commenting" share the target "fa-comment-dots". The "-o"
            // entry is still needed for ToSvgFileName, which would otherwise look for
            // "commenting-o.svg".
            alias.Add("fa-commenting-o", "fa-comment-dots");
            alias.Add("fa-commenting", "fa-comment-dots");
            alias.Add("fa-comments-o", "fa-comments");
            alias.Add("fa-credit-card-alt", "fa-credit-card");
            alias.Add("fa-cutlery", "fa-utensils");
            alias.Add("fa-dashboard", "fa-tachometer-alt");
            alias.Add("fa-deafness", "fa-deaf");
            alias.Add("fa-dedent", "fa-outdent");
            alias.Add("fa-diamond", "fa-gem");
            alias.Add("fa-dollar", "fa-dollar-sign");
            alias.Add("fa-dot-circle-o", "fa-dot-circle");
            // Here the "-o" key and the plain key share the target "fa-id-card", as do
            // "fa-vcard-o" and "fa-vcard" with "fa-address-card" further down.
            alias.Add("fa-drivers-license-o", "fa-id-card");
            alias.Add("fa-drivers-license", "fa-id-card");
            // The target "fa-sellcast" has no map entry. ToUnicode falls back for "fa-eercast",
            // and ToSvgFileName depends on a "sellcast.svg" resource.
            alias.Add("fa-eercast", "fa-sellcast");
            alias.Add("fa-envelope-o", "fa-envelope");
            alias.Add("fa-envelope-open-o", "fa-envelope-open");
            alias.Add("fa-eur", "fa-euro-sign");
            alias.Add("fa-euro", "fa-euro-sign");
            alias.Add("fa-exchange", "fa-exchange-alt");
            alias.Add("fa-external-link-square", "fa-external-link-square-alt");
            alias.Add("fa-external-link", "fa-external-link-alt");
            alias.Add("fa-eyedropper", "fa-eye-dropper");
            alias.Add("fa-feed", "fa-rss");
            alias.Add("fa-file-archive-o", "fa-file-archive");
            alias.Add("fa-file-audio-o", "fa-file-audio");
            alias.Add("fa-file-code-o", "fa-file-code");
            alias.Add("fa-file-excel-o", "fa-file-excel");
            alias.Add("fa-file-image-o", "fa-file-image");
            alias.Add("fa-file-movie-o", "fa-file-video");
            alias.Add("fa-file-o", "fa-file");
            alias.Add("fa-file-pdf-o", "fa-file-pdf");
            alias.Add("fa-file-photo-o", "fa-file-image");
            alias.Add("fa-file-picture-o", "fa-file-image");
            alias.Add("fa-file-powerpoint-o", "fa-file-powerpoint");
            alias.Add("fa-file-sound-o", "fa-file-audio");
            alias.Add("fa-file-text-o", "fa-file-alt");
            alias.Add("fa-file-text", "fa-file-alt");
            alias.Add("fa-file-video-o", "fa-file-video");
            alias.Add("fa-file-word-o", "fa-file-word");
            alias.Add("fa-file-zip-o", "fa-file-archive");
            alias.Add("fa-files-o", "fa-copy");
            alias.Add("fa-flag-o", "fa-flag");
            alias.Add("fa-flash", "fa-bolt");
            alias.Add("fa-floppy-o", "fa-save");
            alias.Add("fa-folder-o", "fa-folder");
            alias.Add("fa-folder-open-o", "fa-folder-open");
            alias.Add("fa-frown-o", "fa-frown");
            alias.Add("fa-futbol-o", "fa-futbol");
            alias.Add("fa-gbp", "fa-pound-sign");
            // "fa-empire" is not in map, so ToUnicode("fa-ge") ends at the logged fallback.
            // ToSvgFileName returns "empire.svg" only if it is embedded.
            alias.Add("fa-ge", "fa-empire");
            alias.Add("fa-gear", "fa-cog");
            alias.Add("fa-gears", "fa-cogs");
            // "fa-gratipay" is not a map key. Only ToSvgFileName can produce a result other than
            // the fallback for "fa-gittip".
            alias.Add("fa-gittip", "fa-gratipay");
            alias.Add("fa-glass", "fa-glass-martini");
            alias.Add("fa-google-plus-circle", "fa-google-plus");
            alias.Add("fa-google-plus-official", "fa-google-plus");
            // "fa-google-plus" is both a key and the target of the two lines above. ToSvgFileName
            // resolves "fa-google-plus-circle" in two hops to "google-plus-g.svg".
            alias.Add("fa-google-plus", "fa-google-plus-g");
            alias.Add("fa-group", "fa-users");
            alias.Add("fa-hand-grab-o", "fa-hand-rock");
            alias.Add("fa-hand-lizard-o", "fa-hand-lizard");
            // The "fa-hand-o-*" names carry "-o-" before the direction, so ToUnicode's suffix
            // strip cannot help them. These four entries are the only way either method resolves
            // them.
            alias.Add("fa-hand-o-down", "fa-hand-point-down");
            alias.Add("fa-hand-o-left", "fa-hand-point-left");
            alias.Add("fa-hand-o-right", "fa-hand-point-right");
            alias.Add("fa-hand-o-up", "fa-hand-point-up");
            alias.Add("fa-hand-paper-o", "fa-hand-paper");
            alias.Add("fa-hand-peace-o", "fa-hand-peace");
            alias.Add("fa-hand-pointer-o", "fa-hand-pointer");
            alias.Add("fa-hand-rock-o", "fa-hand-rock");
            alias.Add("fa-hand-scissors-o", "fa-hand-scissors");
            alias.Add("fa-hand-spock-o", "fa-hand-spock");
            // "fa-hand-stop-o" and "fa-hand-paper-o" both end at "fa-hand-paper", in one hop each.
            alias.Add("fa-hand-stop-o", "fa-hand-paper");
            alias.Add("fa-handshake-o", "fa-handshake");
            alias.Add("fa-hard-of-hearing", "fa-deaf");
            alias.Add("fa-hdd-o", "fa-hdd");
            alias.Add("fa-header", "fa-heading");
            alias.Add("fa-heart-o", "fa-heart");
            alias.Add("fa-hospital-o", "fa-hospital");
            alias.Add("fa-hotel", "fa-bed");
            // Numbered hourglass names map 1 to start, 2 to half and 3 to end. None is a map key,
            // so each needs its alias hop.
            alias.Add("fa-hourglass-1", "fa-hourglass-start");
            alias.Add("fa-hourglass-2", "fa-hourglass-half");
            alias.Add("fa-hourglass-3", "fa-hourglass-end");
            alias.Add("fa-hourglass-o", "fa-hourglass");
            alias.Add("fa-id-card-o", "fa-id-card");
            alias.Add("fa-ils", "fa-shekel-sign");
            alias.Add("fa-inr", "fa-rupee-sign");
            alias.Add("fa-institution", "fa-university");
            // "fa-intersex" is not in map and resolves in one hop to "fa-transgender" in both
            // methods.
            alias.Add("fa-intersex", "fa-transgender");
            alias.Add("fa-jpy", "fa-yen-sign");
            alias.Add("fa-keyboard-o", "fa-keyboard");
            alias.Add("fa-krw", "fa-won-sign");
            alias.Add("fa-legal", "fa-gavel");
            alias.Add("fa-lemon-o", "fa-lemon");
            alias.Add("fa-level-down", "fa-level-down-alt");
            alias.Add("fa-level-up", "fa-level-up-alt");
            alias.Add("fa-life-bouy", "fa-life-ring");
            alias.Add("fa-life-buoy", "fa-life-ring");
            alias.Add("fa-life-saver", "fa-life-ring");
            alias.Add("fa-lightbulb-o", "fa-lightbulb");
            alias.Add("fa-line-chart", "fa-chart-line");
            alias.Add("fa-linkedin-square", "fa-linkedin");
            // Same two-hop chain as above: "fa-linkedin-square" goes to "fa-linkedin" and then to
            // "fa-linkedin-in".
            alias.Add("fa-linkedin", "fa-linkedin-in");
            alias.Add("fa-long-arrow-down", "fa-long-arrow-alt-down");
            alias.Add("fa-long-arrow-left", "fa-long-arrow-alt-left");
            alias.Add("fa-long-arrow-right", "fa-long-arrow-alt-right");
            alias.Add("fa-long-arrow-up", "fa-long-arrow-alt-up");
            alias.Add("fa-mail-forward", "fa-share");
            alias.Add("fa-mail-reply-all", "fa-reply-all");
            alias.Add("fa-mail-reply", "fa-reply");
            alias.Add("fa-map-marker", "fa-map-marker-alt");
            alias.Add("fa-map-o", "fa-map");
            // "fa-font-awesome" has no map entry, and neither does it appear as an alias key.
            // "fa-meanpath" and "fa-fa" further down both end at the ToUnicode fallback and depend
            // on "font-awesome.svg" for ToSvgFileName.
            alias.Add("fa-meanpath", "fa-font-awesome");
            alias.Add("fa-meh-o", "fa-meh");
            alias.Add("fa-minus-square-o", "fa-minus-square");
            alias.Add("fa-mobile-phone", "fa-mobile-alt");
            alias.Add("fa-mobile", "fa-mobile-alt");
            alias.Add("fa-money", "fa-money-bill-alt");
            alias.Add("fa-moon-o", "fa-moon");
            alias.Add("fa-mortar-board", "fa-graduation-cap");
            alias.Add("fa-navicon", "fa-bars");
            alias.Add("fa-newspaper-o", "fa-newspaper");
            alias.Add("fa-paper-plane-o", "fa-paper-plane");
            alias.Add("fa-paste", "fa-clipboard");
            alias.Add("fa-pause-circle-o", "fa-pause-circle");
            // The "-o" and plain names go to different icons here. ToUnicode checks alias before
            // stripping, so "fa-pencil-square-o" resolves to "fa-edit" and is never cut down to
            // "fa-pencil-square". The next line's entry sends "fa-pencil-square" to
            // "fa-pen-square".
            alias.Add("fa-pencil-square-o", "fa-edit");
            alias.Add("fa-pencil-square", "fa-pen-square");
            alias.Add("fa-pencil", "fa-pencil-alt");
            alias.Add("fa-photo", "fa-image");
            alias.Add("fa-picture-o", "fa-image");
            alias.Add("fa-pie-chart", "fa-chart-pie");
            alias.Add("fa-play-circle-o", "fa-play-circle");
            alias.Add("fa-plus-square-o", "fa-plus-square");
            alias.Add("fa-question-circle-o", "fa-question-circle");
            // "fa-rebel" is not a map key. "fa-ra" and "fa-resistance" both end at ToUnicode's
            // fallback, and ToSvgFileName looks for "rebel.svg".
            alias.Add("fa-ra", "fa-rebel");
            alias.Add("fa-refresh", "fa-sync");
            alias.Add("fa-remove", "fa-times");
            alias.Add("fa-reorder", "fa-bars");
            alias.Add("fa-repeat", "fa-redo");
            alias.Add("fa-resistance", "fa-rebel");
            alias.Add("fa-rmb", "fa-yen-sign");
            alias.Add("fa-rotate-left", "fa-undo");
            alias.Add("fa-rotate-right", "fa-redo");
            alias.Add("fa-rouble", "fa-ruble-sign");
            alias.Add("fa-rub", "fa-ruble-sign");
            alias.Add("fa-ruble", "fa-ruble-sign");
            alias.Add("fa-rupee", "fa-rupee-sign");
            // Three alias keys lead to "fa-bath": "fa-bathtub", "fa-s15" and "fa-bathtube" at the
            // end of the table. Each takes one hop.
            alias.Add("fa-s15", "fa-bath");
            alias.Add("fa-scissors", "fa-cut");
            alias.Add("fa-send-o", "fa-paper-plane");
            alias.Add("fa-send", "fa-paper-plane");
            alias.Add("fa-share-square-o", "fa-share-square");
            alias.Add("fa-shekel", "fa-shekel-sign");
            alias.Add("fa-sheqel", "fa-shekel-sign");
            alias.Add("fa-shield", "fa-shield-alt");
            alias.Add("fa-sign-in", "fa-sign-in-alt");
            alias.Add("fa-sign-out", "fa-sign-out-alt");
            alias.Add("fa-signing", "fa-sign-language");
            alias.Add("fa-sliders", "fa-sliders-h");
            alias.Add("fa-smile-o", "fa-smile");
            alias.Add("fa-snowflake-o", "fa-snowflake");
            alias.Add("fa-soccer-ball-o", "fa-futbol");
            // In these sort entries, "-asc" names point at the "-down" icons and "-desc" names at
            // the "-up" icons, for alpha, amount, numeric and plain sort.
            alias.Add("fa-sort-alpha-asc", "fa-sort-alpha-down");
            alias.Add("fa-sort-alpha-desc", "fa-sort-alpha-up");
            alias.Add("fa-sort-amount-asc", "fa-sort-amount-down");
            alias.Add("fa-sort-amount-desc", "fa-sort-amount-up");
            alias.Add("fa-sort-asc", "fa-sort-up");
            alias.Add("fa-sort-desc", "fa-sort-down");
            alias.Add("fa-sort-numeric-asc", "fa-sort-numeric-down");
            alias.Add("fa-sort-numeric-desc", "fa-sort-numeric-up");
            alias.Add("fa-spoon", "fa-utensil-spoon");
            alias.Add("fa-square-o", "fa-square");
            // "fa-star-half-empty", "fa-star-half-full" and "fa-star-half-o" all end at
            // "fa-star-half". For the "-o" key, ToUnicode's alias hop and its suffix strip would
            // both reach the same name.
            alias.Add("fa-star-half-empty", "fa-star-half");
            alias.Add("fa-star-half-full", "fa-star-half");
            alias.Add("fa-star-half-o", "fa-star-half");
            alias.Add("fa-star-o", "fa-star");
            alias.Add("fa-sticky-note-o", "fa-sticky-note");
            alias.Add("fa-stop-circle-o", "fa-stop-circle");
            alias.Add("fa-sun-o", "fa-sun");
            alias.Add("fa-support", "fa-life-ring");
            alias.Add("fa-tablet", "fa-tablet-alt");
            alias.Add("fa-tachometer", "fa-tachometer-alt");
            alias.Add("fa-television", "fa-tv");
            // Numbered thermometer names run 0 empty, 1 quarter, 2 half, 3 three-quarters and 4
            // full. The plain "fa-thermometer" below differs, because it is a map key and only
            // ToSvgFileName follows its alias.
            alias.Add("fa-thermometer-0", "fa-thermometer-empty");
            alias.Add("fa-thermometer-1", "fa-thermometer-quarter");
            alias.Add("fa-thermometer-2", "fa-thermometer-half");
            alias.Add("fa-thermometer-3", "fa-thermometer-three-quarters");
            alias.Add("fa-thermometer-4", "fa-thermometer-full");
            alias.Add("fa-thermometer", "fa-thermometer-full");
            alias.Add("fa-thumb-tack", "fa-thumbtack");
            alias.Add("fa-thumbs-o-down", "fa-thumbs-down");
            alias.Add("fa-thumbs-o-up", "fa-thumbs-up");
            alias.Add("fa-ticket", "fa-ticket-alt");
            alias.Add("fa-times-circle-o", "fa-times-circle");
            alias.Add("fa-times-rectangle-o", "fa-window-close");
            alias.Add("fa-times-rectangle", "fa-window-close");
            // "fa-toggle-*" names share targets with the "fa-caret-square-o-*" entries above. Two
            // keys go to each direction.
            alias.Add("fa-toggle-down", "fa-caret-square-down");
            alias.Add("fa-toggle-left", "fa-caret-square-left");
            alias.Add("fa-toggle-right", "fa-caret-square-right");
            alias.Add("fa-toggle-up", "fa-caret-square-up");
            // "fa-trash-o" is not a map key, so ToUnicode takes this hop and returns the
            // "fa-trash-alt" glyph. The plain "fa-trash" on the next line is a map key and keeps
            // its own glyph in ToUnicode.
            alias.Add("fa-trash-o", "fa-trash-alt");
            alias.Add("fa-trash", "fa-trash-alt");
            alias.Add("fa-try", "fa-lira-sign");
            alias.Add("fa-turkish-lira", "fa-lira-sign");
            alias.Add("fa-unsorted", "fa-sort");
            alias.Add("fa-usd", "fa-dollar-sign");
            alias.Add("fa-user-circle-o", "fa-user-circle");
            alias.Add("fa-user-o", "fa-user");
            alias.Add("fa-vcard-o", "fa-address-card");
            alias.Add("fa-vcard", "fa-address-card");
            alias.Add("fa-video-camera", "fa-video");
            // "fa-vimeo-v" has no map entry, so "fa-vimeo" resolves only through an embedded
            // "vimeo-v.svg" and otherwise ends at a fallback in both methods.
            alias.Add("fa-vimeo", "fa-vimeo-v");
            alias.Add("fa-volume-control-phone", "fa-phone-volume");
            alias.Add("fa-warning", "fa-exclamation-triangle");
            // "fa-weixin" is not a map key. ToUnicode("fa-wechat") logs "fa-weixin" and returns
            // the question glyph.
            alias.Add("fa-wechat", "fa-weixin");
            // "fa-accessible-icon" has no map entry, so "fa-wheelchair-alt" resolves only in
            // ToSvgFileName, and only if "accessible-icon.svg" is embedded.
            alias.Add("fa-wheelchair-alt", "fa-accessible-icon");
            alias.Add("fa-window-close-o", "fa-window-close");
            alias.Add("fa-won", "fa-won-sign");
            // Both "-square" keys here go to "fa-hacker-news", which is not in map. "fa-yc" two
            // lines down goes to "fa-y-combinator" instead, so "fa-yc" and "fa-yc-square" name
            // different icons.
            alias.Add("fa-y-combinator-square", "fa-hacker-news");
            alias.Add("fa-yc-square", "fa-hacker-news");
            alias.Add("fa-yc", "fa-y-combinator");
            alias.Add("fa-yen", "fa-yen-sign");
            // "fa-youtube" has no map entry and is not an alias key, so the chain ends there.
            // ToUnicode falls back, and ToSvgFileName looks for "youtube.svg".
            alias.Add("fa-youtube-play", "fa-youtube");
            // Added after the alphabetical run. Position in the Add sequence has no effect on
            // lookups, but the key still must not repeat any earlier alias key.
            alias.Add("fa-file-photo", "fa-file-image");
            alias.Add("fa-fa", "fa-font-awesome");
            // "fa-facebook" has no map entry. ToUnicode("fa-facebook-official") logs "fa-facebook"
            // and returns the fallback glyph.
            alias.Add("fa-facebook-official", "fa-facebook");
            alias.Add("fa-bathtube", "fa-bath");
            #endregion
            #region funny
            // RandomFunnySvg picks from these names and passes them to ToSvgFileName. Each needs
            // an embedded SVG, directly or through alias, or the pick shows "question.svg". The
            // list must not be empty.
            funny.Add("fa-bong");
            // None of the seven funny names is an alias key, so ToSvgFileName maps each directly,
            // for example "fa-fish" to "fish.svg". Whether the result is that name or
            // "question.svg" depends only on the embedded resources.
            funny.Add("fa-fish");
            // Index 2 of funny: RandomFunnySvg returns "poo.svg" for this entry when the resource
            // exists.
            funny.Add("fa-poo");
            // Index 3 of funny. Because only the leading "fa-" is removed, the file name keeps the
            // rest of the key as is.
            funny.Add("fa-mars-double");
            // Index 4 of funny, picked when Next(7) returns 4.
            funny.Add("fa-bomb");
            // Index 5 of funny. Nothing stops a name from being in funny and a target of alias at
            // once, as "fa-heart" is.
            funny.Add("fa-heart");
            // Index 6 and last of funny. With seven entries, Next(7) can return 0 through 6, so
            // every entry can be picked.
            funny.Add("fa-fighter-jet");
            #endregion
        }

        /// <summary>
        /// Picks one entry of funny and returns its SVG file name through ToSvgFileName. An entry
        /// with no embedded SVG, directly or through alias, comes back as "question.svg".
        /// </summary>
        public string RandomFunnySvg()
        {
            // A new Random with the default seed is built on each call and discarded afterwards.
            // No generator state is kept in the instance between picks.
            var r = new Random();
            // Random.Next(n) returns a value from 0 to n - 1, so with the seven entries of funny
            // the index runs from 0 to 6. If funny were empty, Next(0) would return 0 and
            // ElementAt(0) would throw ArgumentOutOfRangeException.
            return ToSvgFileName(funny.ElementAt(r.Next(funny.Count)));
        }

        /// <summary>
        /// Resolves an icon name to its icon-font character. The order is: blank check, direct map
        /// hit, one alias hop, map again, strip a trailing "-o", one more alias hop, map again,
        /// then fall back to "fa-question". map and alias use the default case-sensitive string
        /// comparer, so "FA-HOME" does not find "fa-home".
        /// </summary>
        public char ToUnicode(string faicon)
        {
            // Null, empty and whitespace-only names return a space character rather than the
            // question-mark glyph, and nothing is logged. ToSvgFileName treats only null and empty
            // this way.
            if (string.IsNullOrWhiteSpace(faicon))
            {
                // Returning a space lets a caller put the result straight into a text without
                // checking for a missing name first.
                return ' ';
            }
            else if (map.ContainsKey(faicon))
            {
                // Direct hits return before alias is read. For names that are keys in both tables,
                // such as "fa-hotel" or "fa-repeat", ToUnicode returns the map glyph and ignores
                // the alias.
                return map[faicon];
            }
            else if (alias.ContainsKey(faicon))
            {
                // One alias hop. The replacement is not looked up in alias again until after the
                // "-o" step below.
                faicon = alias[faicon];
            }
            // Second map check, after at most one alias hop. "fa-bell-o" ends here, because alias
            // turned it into "fa-bell", which map holds. A name that was in neither table reaches
            // this check unchanged and fails again.
            if (map.ContainsKey(faicon))
            {
                // Returning here means exactly one alias hop was used, so the second alias check
                // and the "-o" strip are skipped.
                return map[faicon];
            }
            else if (faicon.EndsWith("-o") == true)
            {
                // Only reached when the name, possibly already replaced by an alias, is still not
                // in map. Exactly the last two characters are cut, so "fa-circle-o" becomes
                // "fa-circle", which map holds. The stripped name then gets the alias check below:
                // "fa-chain-o" becomes "fa-chain" and then "fa-link".
                faicon = faicon.Substring(0, faicon.Length - 2);
            }
            // This check runs whether or not "-o" was stripped, so a name already replaced by the
            // first alias hop gets a second hop here. ToUnicode takes at most these two hops and
            // only returns a glyph if the last name reached is a map key. "fa-google-plus-circle"
            // goes to "fa-google-plus" and then "fa-google-plus-g". Map does not hold
            // "fa-google-plus-g", so that input ends at the fallback.
            if (alias.ContainsKey(faicon))
            {
                // This is the second and last hop. The new value is not checked for further alias
                // entries, so chains longer than two hops stop here, even where ToSvgFileName
                // would go on.
                faicon = alias[faicon];
            }
            // Last map check. If it fails, faicon holds whatever the last rewrite produced, and
            // control falls through to the log and fallback.
            if (map.ContainsKey(faicon))
            {
                // "fa-chain-o" returns here: "-o" is stripped to "fa-chain", one hop leads to
                // "fa-link", and map has that key.
                return map[faicon];
            }

            // By this point faicon may have been rewritten by the alias and "-o" steps, so the
            // logged name can differ from the caller's argument. "fa-google-plus-circle" is logged
            // as "fa-google-plus-g".
            Log.Error(LOG_CHANNEL.UI, "Could not find Unicode for \"" + faicon + "\". Using fallback: \"fa-question\"");
            // The fallback calls ToUnicode again with "fa-question", which is a key in map, so the
            // second call returns at the direct lookup and the recursion stops after one level. If
            // "fa-question" were removed from map or renamed, this call would recurse until the
            // stack overflows.
            return ToUnicode("fa-question");
        }

        /// <summary>
        /// Returns the ToUnicode result as a string. It follows every rule of ToUnicode, including
        /// the log entry and the "fa-question" fallback for unknown names, so callers that set text
        /// directly get the same outcome as those that use the char.
        /// </summary>
        public string ToUnicodeString(string faicon)
        {
            // char.ToString with a format provider gives a one-character string, and the culture
            // has no effect on a char. An unknown name therefore yields the "fa-question" glyph as
            // a string, and a blank name yields " ".
            return ToUnicode(faicon).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Prefix of the embedded SVG resource names for the running platform. Android uses
        /// "Droid" and any other platform string is used as is. On Android the prefix is
        /// "Elnevik.Droid.Svg."; on iOS it is "Elnevik.iOS.Svg.". The build embeds the FontAwesome
        /// files under this prefix (FontAwesome.targets).
        /// </summary>
        internal static string SvgResourcePrefix
        {
            // Device.RuntimePlatform is read on every access, and the only replacement is
            // Android's platform string, which becomes "Droid". A platform string of "UWP" would
            // give the prefix "Elnevik.UWP.Svg.".
            get { return "Elnevik." + (Device.RuntimePlatform == Device.Android ? "Droid" : Device.RuntimePlatform) + ".Svg."; }
        }

        /// <summary>
        /// Maps an icon name to the file name of its embedded SVG. Aliases are followed first. Then
        /// the "fa-" prefix is removed and ".svg" appended, and the result is returned only if an
        /// embedded resource with the platform prefix and that name exists; otherwise the result is
        /// "question.svg". map is not consulted, so a name without a glyph still works here if its
        /// SVG is embedded, and the "-o" stripping of ToUnicode does not happen.
        /// </summary>
        public string ToSvgFileName(string faicon)
        {
            // Only null and empty strings take this early return. A whitespace-only name has no
            // "fa-" prefix and is looked up as is. It returns "question.svg" unless a resource
            // with that exact name exists.
            if (string.IsNullOrEmpty(faicon))
            {
                // Returned without touching alias or the resource list, so a null or empty name
                // never triggers the one-time resource scan.
                return "question.svg";
            }
            // The alias lookup is case-sensitive. "FA-BELL-O" misses it, passes the
            // case-insensitive "fa-" test below, and then needs a resource named exactly
            // "...BELL-O.svg".
            if (this.alias.ContainsKey(faicon) == true)
            {
                // Here alias is checked first and map is never read, so the alias wins even for
                // names that have their own glyph in map. "fa-calendar" gives "calendar-alt.svg",
                // while ToUnicode uses the "fa-calendar" glyph. The recursive call follows chains
                // to their end: "fa-arrows" goes to "fa-arrows-alt", then to
                // "fa-expand-arrows-alt", giving "expand-arrows-alt.svg". A cycle among alias
                // entries would make this recurse without end.
                return ToSvgFileName(alias[faicon]);
            }
            // BASE is computed once per call. It is used both to build resourceName and, on the
            // first call, to filter the manifest names, so the two agree on the prefix.
            var BASE = SvgResourcePrefix;
            // name starts as the raw input and is what the method returns on success. It only
            // changes when the input has the "fa-" prefix.
            var name = faicon;
            // The "fa-" prefix test ignores case, but the remainder keeps its case. "FA-Bell"
            // yields "Bell.svg", which then has to match a resource name with that exact casing.
            if (faicon.StartsWith("fa-", StringComparison.InvariantCultureIgnoreCase))
            {
                // Only prefixed names get ".svg" appended. A name without "fa-", such as "bell",
                // is looked up on Android as "Elnevik.Droid.Svg.bell". It is returned unchanged
                // if that exact resource exists.
                name = faicon.Substring(3)+ ".svg";
            }
            // This is the full manifest name to look for. On iOS, "fa-bell" gives
            // "Elnevik.iOS.Svg.bell.svg".
            var resourceName = BASE + name;
            // The list is filled once, on the first call that gets past the null and alias checks,
            // and is never refreshed afterwards. It holds only the names under the prefix computed
            // on that call. RuntimePlatform does not change while the app runs, so later calls
            // build the same prefix.
            if (resources == null)
            {
                // The empty list is assigned before the loop, so from here on the null check above
                // no longer starts a scan. The list holds whatever the loop adds.
                resources = new List<string>();
                // GetExecutingAssembly returns the assembly that contains this class. The SVG
                // files must be embedded resources of that same assembly; resources in other
                // assemblies are never listed.
                var assembly = Assembly.GetExecutingAssembly();
                // Each manifest resource name of the assembly is visited once. Only the names
                // under the prefix are kept, so later lookups scan a shorter list.
                foreach (var item in assembly.GetManifestResourceNames())
                {
                    // This filter ignores case, but the Contains check below compares ordinally. A
                    // resource whose casing differs from the built name is kept in the list here
                    // but never matches.
                    if (item.StartsWith(BASE, StringComparison.InvariantCultureIgnoreCase) == true)
                    {
                        // Each name is kept with the casing the assembly reports, which is what
                        // the ordinal Contains below compares against.
                        resources.Add(item);
                    }
                }
            }
            // List.Contains compares strings ordinally with the default comparer and scans the
            // whole list. A name must match the full resource name exactly, prefix and casing
            // included.
            if (resources.Contains(resourceName) == false)
            {
                // An unknown name returns the fallback without logging, unlike ToUnicode.
                // "question.svg" itself is not checked against the embedded resources.
                return "question.svg";
            }
            // Returns the short file name without the platform prefix, e.g. "bell.svg" for
            // "fa-bell" when "Elnevik.Droid.Svg.bell.svg" is embedded on Android. A caller that
            // loads the resource has to prepend the prefix again.
            return name;
        }


    }
}
