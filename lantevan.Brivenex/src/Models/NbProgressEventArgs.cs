/*
 * Event data pairing a success flag with the courseware it concerns, both set through the
 * constructor.
 */
using System;

namespace lantevan.Brivenex.Models
{
    public class NbProgressEventArgs : EventArgs
    {
        public bool IsOk { get; set; }
        public PhysicsCoursewareResponse Courseware { get; set; }
        public NbProgressEventArgs(bool isOk, PhysicsCoursewareResponse course)
        {
            IsOk = isOk;
            Courseware = course;
        }
    }
}
