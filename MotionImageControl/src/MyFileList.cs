/*
 * Wraps an observable list of file names that starts empty; outside code can fill it but not
 * replace it.
 */
using System.Collections.ObjectModel;

namespace MotionImageControl
{
    public class MyFileList
    {
        public MyFileList()
        {
            FileNames = new ObservableCollection<string>();
        }

        public ObservableCollection<string> FileNames { get; private set; }
    }

}
