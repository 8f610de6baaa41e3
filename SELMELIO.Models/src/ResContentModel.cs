/*
 * Holds the values of one content resource as plain auto-properties, with no logic, validation or
 * change notification. Every value is stored exactly as assigned and read back unchanged, so any
 * checking or conversion must happen in the code that fills or reads it.
 */
using SELMELIO.Enums;
namespace SELMELIO.Models
{
    public class ResContentModel
    {
        /// <summary>
        /// Until assigned, every string property here is null, every int is 0 and HotZoneSwitch is
        /// false, so readers must allow for those defaults.
        /// </summary>
        public string BookID {
            
            get;
            
            set;
        }

        public string Title {
            
            get;
            
            set;
        }

        public string FilePath {
            
            get;
            
            set;
        }

        public string LocalPath {
            
            get;
            
            set;
        }
        public int Gallery {
            
            get;
            
            set;
        }

        public string FileFormat {
            
            get;
            
            set;
        }

        public string TurnPage {
            
            get;
            
            set;
        }
        public int ResourceType {
            
            get;
            
            set;
        }

        public string ID {
            
            get;
            
            set;
        }

        public string OriTreePos {
            
            get;
            
            set;
        }

        /// <summary>
        /// Any int is accepted, including zero and negative values, since nothing here checks the
        /// range.
        /// </summary>
        public int PageNum {
            
            get;
            
            set;
        }

        public int LinkType {
            
            get;
            
            set;
        }

        public int PosType {
            
            get;
            
            set;
        }
        public string SourcePathFile {
            
            get;
            
            set;
        }
        public string PvtbizType {
            
            get;
            
            set;
        }

        /// <summary>
        /// A plain flag: setting it raises no event and triggers no other change in this class.
        /// </summary>
        public bool HotZoneSwitch {
            
            get;
            
            set;
        }
           
    }
}
