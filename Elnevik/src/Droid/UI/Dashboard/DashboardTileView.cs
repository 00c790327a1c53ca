/*
 * Renders one dashboard tile as a FrameLayout that inflates its own layout and exposes title,
 * icon, count, status and colors as properties that write straight through to four child text
 * views. Every constructor runs Initialize, which looks up those views, and every property setter
 * depends on that having happened first. Taps and long presses on the inflated child are raised
 * again as TileClicked and TileLongClicked, with the tile as sender. Count and Status also start
 * view animations: a spinning icon while a count is still loading, and a fade of the whole tile
 * for DISABLED and CONNECTION_LOST.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Elnevik.Tools;
using Elnevik.UIControl.Interfaces;

namespace Elnevik.Droid.UI.Dashboard
{
    public class DashboardTileView : FrameLayout
    {

        /// <summary>
        /// Both events are raised with this tile as sender and null event args, so handlers must
        /// not read the args.
        /// </summary>
        public event EventHandler TileClicked;
        public event EventHandler TileLongClicked;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                this.titleTextView.Text = value;
            }
        }

        public string Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                // The stored value is an icon name, converted to its glyph string for display; the
                // getter returns the name, not the glyph.
                this.iconTextView.Text = FontAwesomeUtils.Current.ToUnicodeString(icon);
            }
        }

        public bool ShowCount
        {
            // Visibility is the only state behind this property; hiding uses Gone, so the count
            // view also gives up its layout space.
            get { return this.countTextView.Visibility == ViewStates.Visible; }
            set { this.countTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        public long Count
        {
            get { return count; }
            set
            {
                count = value;
                // A running spinner is stopped and its rotation reset to 0, so a real number set
                // after loading is not left at a tilted angle.
                if (countAnimation != null)
                {
                    countAnimation.Cancel();
                    countTextView.Rotation = 0;
                }

                // -1 marks a count that is still loading. It shows a spinner glyph in the status
                // view's typeface, which renders the same icon glyphs, and spins it 15 × 360 =
                // 5400 degrees over 20000 ms, that is 15 turns in 20 seconds. Any other value,
                // including other negatives, is shown as an invariant-culture number in the
                // title's typeface.
                if (value == -1)
                {
                    countTextView.Typeface = statusTextView.Typeface;
                    countTextView.Text = FontAwesomeUtils.Current.ToUnicodeString("fa-spinner");
                    countAnimation = countTextView.Animate().RotationBy(15 * 360).SetDuration(20000);
                    countAnimation.Start();
                }
                else
                {
                    countTextView.Typeface = titleTextView.Typeface;
                    countTextView.Text = value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public DashboardTileStatus Status
        {
            get
            {
                // The backing field is nullable, so a tile whose status was never set reports
                // ERROR.
                return status ?? DashboardTileStatus.ERROR;
            }
            set
            {
                // Setting the same status again returns early and skips the fade; the first set
                // always proceeds, even to ERROR, because the field starts as null.
                if(status == value)
                {
                    return;
                }

                status = value;
                // DISABLED and CONNECTION_LOST fade the whole tile to 40% opacity over 250 ms;
                // every other status fades it back to full opacity.
                this.Animate().Alpha((value == DashboardTileStatus.DISABLED || value == DashboardTileStatus.CONNECTION_LOST) ? 0.4f : 1f).SetDuration(250).Start();
                // Each status listed below maps to one icon; a status not listed here keeps the
                // previous icon text.
                if (value == DashboardTileStatus.DISABLED)
                {
                    statusTextView.Text = FontAwesomeUtils.Current.ToUnicode("fa-ban").ToString(CultureInfo.InvariantCulture);
                }
                else if (value == DashboardTileStatus.ERROR)
                {
                    statusTextView.Text = FontAwesomeUtils.Current.ToUnicode("fa-exclamation-triangle").ToString(CultureInfo.InvariantCulture);
                }
                else if (value == DashboardTileStatus.OFFLINE)
                {
                    statusTextView.Text = FontAwesomeUtils.Current.ToUnicode("fa-database").ToString(CultureInfo.InvariantCulture);
                }
                else if (value == DashboardTileStatus.ONLINE)
                {
                    statusTextView.Text = FontAwesomeUtils.Current.ToUnicode("fa-cloud").ToString(CultureInfo.InvariantCulture);
                }
                else if (value == DashboardTileStatus.CONNECTION_LOST)
                {
                    statusTextView.Text = FontAwesomeUtils.Current.ToUnicode("fa-wifi-slash").ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                this.textColor = value;
                // The icon view is not touched here; it keeps the color set through IconColor.
                titleTextView.SetTextColor(TextColor);
                countTextView.SetTextColor(TextColor);
                statusTextView.SetTextColor(TextColor);
            }
        }

        public Color IconColor
        {
            get
            {
                return iconColor;
            }

            set
            {
                iconColor = value;
                iconTextView.SetTextColor(IconColor);
            }
        }

        public DashboardTileView(Context context) : base(context)
        {
            Initialize();
        }

        public DashboardTileView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DashboardTileView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            // Inflating with this tile as root attaches the layout as a child of this frame, which
            // is what GetChildAt(0) below relies on.
            LayoutInflater.From(Context).Inflate(Resource.Layout.DashboardTileView, this);
            this.Clickable = true;
            this.Enabled = true;

            this.titleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            this.countTextView = FindViewById<TextView>(Resource.Id.countTextView);
            this.iconTextView = FindViewById<TextView>(Resource.Id.iconTextView);
            this.statusTextView = FindViewById<TextView>(Resource.Id.statusTextView);

            // Clicks are hooked on the inflated child rather than on the tile itself, then raised
            // again through OnClick and OnLongClick.
            GetChildAt(0).Click += OnClick;
            GetChildAt(0).LongClick += OnLongClick;
        }

        private void OnLongClick(object sender, EventArgs args)
        {
            TileLongClicked?.Invoke(this, null);
        }

        private void OnClick(object sender, EventArgs args)
        {
            TileClicked?.Invoke(this, null);
        }

        private string title;
        private string icon;
        private long count;
        private DashboardTileStatus? status;
        private Color textColor;
        private Color iconColor;

        private TextView titleTextView;
        private TextView countTextView;
        private TextView iconTextView;
        private TextView statusTextView;

        /// <summary>
        /// Holds the last spinner animation so the Count setter can cancel it; it is not cleared
        /// after cancelling.
        /// </summary>
        ViewPropertyAnimator countAnimation;
    }
}
