/*
 * Connects four message-hub names to command objects that are created on demand and kept in static
 * fields: personal centre, study statistics, homework and app centre. Nothing is registered until
 * RegisterCmd is called. After that, each message runs its command's Execute, and the handler
 * always returns true.
 */
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using System;
using System.Linq;
using Rostrum.BusinessContext;


using System.Windows.Forms;
using Rostrum.Base;

namespace DesktopTool.Commands
{
    public class CommandRegister
    {
        /// <summary>
        /// These fields are static, so every caller shares them. Each stays null until its message
        /// first arrives.
        /// </summary>
        private static PersonalCenterCommand m_PersonalCenterCmd;
        private static StudyStatisticsCommand m_StudyStatisticsCommand;
        private static HomeworkCommand m_HomeworkCommand;
        private static AppCenterCommand m_AppCenterCommand;

        /// <summary>
        /// Each handler creates its command on first use and keeps it static, so repeated messages
        /// reuse one instance and its window.
        /// </summary>
        public static void RegisterCmd()
        {
            MyMessageHub.MessageHub.Register("TriggerPersonalCtr", o =>
            {
                if (m_PersonalCenterCmd == null)
                {
                    m_PersonalCenterCmd = new PersonalCenterCommand();
                }
                // A given argument is merged into the personal-info address by ReassembleNavUrl;
                // with none, null is passed.
                var arg = o.Count() == 0 ? null : o[0];
                var args = arg == null ? null : HttpEngine.ReassembleNavUrl(BusinessUrl.PersonalInfo, arg.ToString());
                m_PersonalCenterCmd.Execute(args);
                return true;
            });
            MyMessageHub.MessageHub.Register("OpenStudyStatistics", o =>
            {
                if (m_StudyStatisticsCommand == null)
                {
                    m_StudyStatisticsCommand = new StudyStatisticsCommand();
                }

                // This handler and the next two ignore their message arguments and always pass
                // null.
                m_StudyStatisticsCommand.Execute(null);
                return true;
            });
            MyMessageHub.MessageHub.Register("OpenHomework", o =>
            {
                if (m_HomeworkCommand == null)
                {
                    m_HomeworkCommand = new HomeworkCommand();
                }

                m_HomeworkCommand.Execute(null);
                return true;
            });

            MyMessageHub.MessageHub.Register("AppCenterCmd", o =>
            {
                if (m_AppCenterCommand == null)
                {
                    m_AppCenterCommand = new AppCenterCommand();
                }

                // AppCenterCommand ignores the parameter. Because this instance is kept, its one
                // window is reopened or brought to the front rather than duplicated.
                m_AppCenterCommand.Execute(null);
                return true;
            });
        }

      
    }
}
