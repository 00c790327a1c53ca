using System;

namespace SelriVex.Synchronisation
{
    public class SyncProgressInfo
    {
        /// <summary>
        /// Progress and CrutialError can only be set; there is no getter on these properties.
        /// </summary>
        public float Progress
        {
            set => this.progress = value;
        }

        private float progress;
        private bool crutialError;

        public bool CrutialError
        {
            set => this.crutialError = value;
        }

        public int Errors { get; set; }


        public bool Done { get; set; }
    }
}
