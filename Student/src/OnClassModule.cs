using System;

namespace Student
{
    /// <summary>
    /// The class page (the tasks of the lesson going on): it speaks the task pages' protocol, so
    /// it opens books and task windows and reports read tasks as MissionModule does.
    /// </summary>
    public class OnClassModule : MissionModule
    {
        public OnClassModule(string startUpSite, Action personalCenterCallback)
            : base(startUpSite, personalCenterCallback)
        {
        }
    }
}
