/*
 * Every property, index and score included, is a string, so numbers read from the file stay text
 * until callers convert them.
 */
namespace FenveLin.QuestionLibrary.Models.Tables
{
    /// <summary>
    /// 题目, 属性名即题库文件 JSON 的名称
    /// </summary>
    public class QL_QuestionInfo
    {
        public string index { get; set; }
        public string topic { get; set; }
        public string type { get; set; }
        public string answer { get; set; }
        public string analyticDesc { get; set; }
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
        public string D { get; set; }
        public string E { get; set; }
        public string F { get; set; }
        public string score { get; set; }
    }
}
