/*
 * A void delegate taking a textbook id and a bool flag named fdfFlg.
 */
using SELMELIO.Models;
using lantevan.sdk.reader.View.TextbookAnswer;

namespace lantevan.sdk.reader.View
{
    public delegate void SavePageAnswerData(string textbookId, bool fdfFlg);
}
