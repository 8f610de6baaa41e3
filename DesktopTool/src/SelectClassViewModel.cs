/*
 * Backs a class-selection window. FetchClassInfo loads the available classes into an observable
 * list, and Send2ClassCmd sends the teaching task held in teachInfo to the classes the user has
 * ticked. The list is loaded on a background task but changed only on the UI dispatcher, and
 * IsBusy marks the load. A send places the selected classes in teachInfo.SendRangeList for that
 * one request, serializes teachInfo to JSON for ClassApi, shows the outcome over readerWin and
 * closes selectWin.
 */
using Newtonsoft.Json;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DesktopTool
{
    public class SelectClassViewModel : Rostrum.Controls.BaseViewModel
    {
        private Window selectWin;
        private Window readerWin;
        private ObservableCollection<ClassTaskInfo> m_ListClassInfoModel = new ObservableCollection<ClassTaskInfo>();
        private bool _IsBusy;
        public string ErrInfo { get; set; } = string.Empty;
        /// <summary>
        /// Receives the error text from ClassApi calls; it is shown when a send fails.
        /// </summary>
        string ErrMsg;
        string cardID;

        //TeahInfo
        TeachInfoModel teachInfo;

        /// <summary>
        /// 构造课堂推送的SelectClassViewModel对象
        /// </summary>
        /// <param name="selectWin"></param>
        /// <param name="readerWin"></param>
        /// <param name="teachInfo">教学信息对象</param>
        public SelectClassViewModel(Window selectWin, Window readerWin,TeachInfoModel teachInfo)
        {
            this.selectWin = selectWin;
            this.readerWin = readerWin;
            this.teachInfo = teachInfo;
        }

        public ObservableCollection<ClassTaskInfo> ListClassInfoModel
        {
            get { return m_ListClassInfoModel; }
        }


        public bool IsBusy
        {
            get { return _IsBusy; }
            // Raises a change notification on every set, even when the value does not change.
            set
            {
                _IsBusy = value;
                base.OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and do not get back exceptions thrown inside the
        /// task.
        /// </summary>
        public async void FetchClassInfo()
        {
            await Task.Run(() =>
            {
                // IsBusy is set from the thread-pool thread. The items are added on the dispatcher
                // because an ObservableCollection used by WPF must be changed on its dispatcher
                // thread.
                IsBusy = true;
                List<ClassTaskInfo> tmpClasses;

                // On failure nothing is added and ErrMsg holds the reason. On success the new
                // items are appended without clearing earlier ones.
                if (ClassApi.FetchAllClassInfo(out tmpClasses, out ErrMsg))
                {

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                            foreach (ClassTaskInfo item in tmpClasses)
                        {                     

                            m_ListClassInfoModel.Add(item);
                        }
                        base.OnPropertyChanged("ListClassInfoModel");
                    });
                }
                IsBusy = false;
            });
        }

        public ICommand Send2ClassCmd
        {
            get
            {
                // A new RelayCommand is built each time the property is read; the lambda returns
                // false only when no class is selected.
                return new RelayCommand(() =>
                {
                    var selectClasses = ListClassInfoModel.Where(c => { return c.IsSelected == true; }).ToList();
                    if (selectClasses.Count == 0)
                    {
                        CommonHelper.CreateMessage("请先选择班级",selectWin);
                        return false;
                    }

                    List<SimpleTaskInfo> simpleTaskInfos = null;
                    TeachTaskInfoModel teachTaskInfo = new TeachTaskInfoModel();

                    // The selected classes are serialized under "sendRangeList" for this request
                    // only.
                    teachInfo.SendRangeList = selectClasses;
                    if (ClassApi.SendTeachTaskInfo(JsonConvert.SerializeObject(teachInfo),out ErrMsg))
                    {
                        if (simpleTaskInfos?.Count > 0)
                        {
                            List<string> duplicateClasses = new List<string>();
                            simpleTaskInfos.ForEach(c => { duplicateClasses.Add(c.ClassName); });
                            if (MessageBoxWindow.DgShow(new DuplicateWarning(simpleTaskInfos[0].CardName, duplicateClasses, simpleTaskInfos[0].UgcState == 0), selectWin) == DialogResultEx.Yes)
                            {
                                teachTaskInfo.Cover = true;
                                if (ClassApi.SendTeachTaskInfo(JsonConvert.SerializeObject(teachTaskInfo), out ErrMsg))
                                {
                                    selectWin.Close();
                                    CommonHelper.CreateMessage("发送成功", readerWin);
                                }
                            }
                        }
                        else
                        {
                            selectWin.Close();
                            CommonHelper.CreateMessage("发送成功", readerWin);
                        }
                    }
                    else
                    {
                        selectWin.Close();
                        // The window closes on failure as well, and the error text from ClassApi
                        // is appended to the message.
                        CommonHelper.CreateMessage("发送不成功:" + ErrMsg, readerWin);
                    }
                    // Cleared after every send attempt, so a later send cannot reuse this
                    // selection.
                    teachInfo.SendRangeList = null;
                    return true;
                });

            }
        }


    }
}
