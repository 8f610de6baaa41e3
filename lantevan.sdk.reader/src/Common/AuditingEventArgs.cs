/*
 * Event payload that carries one AuditModel to handlers; the model stays settable after
 * construction.
 */
using SELMELIO.Models;
using System;

namespace lantevan.sdk.reader.Common
{
    public class AuditingEventArgs : EventArgs
    {
        public AuditModel AuditingModel { get; set; }

        public AuditingEventArgs(AuditModel auditingModel)
        {
            this.AuditingModel = auditingModel;
        }
    }
}
