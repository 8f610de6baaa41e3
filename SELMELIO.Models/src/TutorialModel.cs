/*
 * Maps the tutorial table, with one row per user id, which is the class's only column and its
 * primary key.
 */
namespace SELMELIO.Models
{
    using System;
    using SELMELIO.Attributes;

    /// <summary>
    /// tutorial 教程相关表.
    /// </summary>
    [Table("tutorial")]
    public class TutorialModel
    {

        /// <summary>
        /// 登入过的用户id
        /// </summary>
        [PrimaryKey]
        [Column("userid")]
        public String UserId
        {
            get;set;
        }

    }
}
