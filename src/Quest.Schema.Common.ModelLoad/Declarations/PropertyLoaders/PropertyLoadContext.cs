/*
 * Collects error messages, each prefixed with whatever CurrentType held when the error was added,
 * one message per line. For example, with CurrentType "A", AddError("x") appends "A:x" followed by
 * a newline. Clear discards the errors but leaves CurrentType unchanged.
 */
using System.Diagnostics;
using System.Text;

namespace Quest.Schema.Common.ModelLoad.Declarations.PropertyLoaders
{
    public sealed class PropertyLoadContext
    {//класс, который должен в каждый конкретный момент времени указывать, кто мы и какие ошибки произошли
        private string m_currentType;
        private StringBuilder m_errors;

        public PropertyLoadContext()
        {
            m_errors = new StringBuilder();
        }
        public string CurrentType
        {
            [DebuggerStepThrough]
            get { return m_currentType; }
            [DebuggerStepThrough]
            set { m_currentType = value; }
        }
        public void AddError(string error)
        {
            m_errors.AppendFormat("{0}:{1}", m_currentType, error);
            m_errors.AppendLine();
        }
        public string Errors
        {
            [DebuggerStepThrough]
            get { return m_errors.ToString(); }
        }
        public void Clear()
        {
            m_errors = new StringBuilder();
        }
    }
}
