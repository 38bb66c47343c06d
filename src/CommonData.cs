/*
 * Finds the application's main window, which is either a PanelWindow or a RelationModeWindow, and
 * hands out that window's device lists, UDP object and EDID text box. Other code can then reach
 * this shared state without knowing which of the two windows is open.
 */
using Valtero.DeviceControl;
using System.Windows;
using System.Windows.Controls;


namespace Valtero
{

    public class CommonData : Window
    {
        public AllDeviceDataList GetAllDeviceDataListObject()
        {
            var panelWindow = Application.Current.MainWindow as PanelWindow;
            var relationModeWindow = Application.Current.MainWindow as RelationModeWindow;
            
            // A failed 'as' cast gives null, so when the main window isn't a PanelWindow it is
            // taken to be a RelationModeWindow; the main window must therefore be one of these two
            // types.
            if(panelWindow is null)
            {
                return relationModeWindow._allDeviceDataList;
            }
            else
            {
                return panelWindow._allDeviceDataList;
            }
        }

        public UdpPacket GetUdp()
        {
            var panelWindow = Application.Current.MainWindow as PanelWindow;
            var relationModeWindow = Application.Current.MainWindow as RelationModeWindow;

            if (panelWindow is null)
            {
                return relationModeWindow._udp;
            }
            else
            {
                return panelWindow._udp;
            }
        }

        /// <summary>
        /// Returns a reference to the window's _textBoxEdidData itself, so a caller holding the ref
        /// can read it or assign a different TextBox into that window's field.
        /// </summary>
        public ref TextBox GetTextBoxEdid()
        {
            var panelWindow = Application.Current.MainWindow as PanelWindow;
            var relationModeWindow = Application.Current.MainWindow as RelationModeWindow;

            if (panelWindow is null)
            {
                return ref relationModeWindow._textBoxEdidData;
            }
            else
            {
                return ref panelWindow._textBoxEdidData;
            }
        }
    }   
}
