namespace IP_Utility.Parameter
{
    // Status codes by what happened (the whole table: Code)
    enum CReport
    {
        Null = 0,                               // a new report: nothing to show
        Change = Code.IDS_ST_PROCESS,           // IP change under way
        Back = 8,                               // IP change sent (UdpSend.Send), waiting for the device
        Fail = Code.IDS_ST_TCP_FAIL,            // device not reached
        Noip = Code.IDS_ST_OK_SETIP,            // the device took its IP
        SetAssigned = Code.IDS_ST_FAIL_SETIP    // the device did not take the assigned IP
    }
}
