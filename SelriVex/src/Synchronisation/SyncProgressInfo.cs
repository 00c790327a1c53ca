/*
 * Plain holder for sync state: a float progress, a crutial-error flag, an error count and a done
 * flag, all settable without any validation or range check.
 */
using System;

namespace SelriVex.Synchronisation
{
    public class SyncProgressInfo
    {
        public float Progress
        {
            get => this.progress;
            set => this.progress = value;
        }

        private float progress;
        private bool crutialError;

        public bool CrutialError
        {
            get => this.crutialError;
            set => this.crutialError = value;
        }

        public int Errors { get; set; }


        public bool Done { get; set; }
    }
}
