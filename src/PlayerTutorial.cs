using DorroNo;
using DorroNo.Cipher;

/// <summary>
/// 튜토리얼에 대한 정보
/// PT: PlayerTutorial
/// </summary>
public class PlayerTutorial : IDataSource
{
    /// <summary>
    /// TID
    /// </summary>
    public int TID { set; get; }

    /// <summary>
    /// 튜토리얼 수행 여부
    /// </summary>
    private bool m_complete;
    /// <summary>
    /// Only a true value raises TUTORIAL_PHASE_COMPLETED, and it is raised again each time true is
    /// set. Setting false raises nothing.
    /// </summary>
    public bool Complete
    {
        set
        {
            m_complete = value;
            if (m_complete)
                NotifyPropertyChanged(EventIDs.TUTORIAL_PHASE_COMPLETED);
        }
        get { return m_complete; }
    }

    /// <summary>
    /// 강의 최대 Letcuture TID
    /// </summary>
    public int LectureMaxTID { set; get; }

    /// <summary>
    /// 강의 최소 Letcuture TID
    /// </summary>
    public int LectureMinTID { set; get; }

    /// <summary>
    /// 강의 Letcuture TID
    /// </summary>
    private int m_lectureTID;
    public int LectureTID
    {
        set
        {
            m_lectureTID = value;
            // The value is stored even when it is out of range. The update event fires only inside
            // LectureMinTID..LectureMaxTID.
            if(InPhase(value))
                NotifyPropertyChanged(EventIDs.TUTORIAL_UPDATE, new GameEventArgs { { "LectureTID", LectureTID } });
        }
        get { return m_lectureTID; }
    }

    /// <summary>
    /// tid가 튜토리얼 범위에 있는 지 확인
    /// </summary>
    public bool InPhase(int lectureTid)
    {
        // Both bounds are inclusive. If Min is greater than Max, no tid is in phase.
        return lectureTid >= LectureMinTID && lectureTid <= LectureMaxTID;
    }

    /// <summary>
    /// 다음 강의
    /// </summary>
    public void NextLecture()
    {
        // At or past the max, this marks completion instead of advancing, so it never moves
        // LectureTID beyond LectureMaxTID.
        if (LectureTID >= LectureMaxTID)
            Complete = true;
        else
            LectureTID++;
    }

    /// <summary>
    /// 튜토리얼 구간은 건너뜀
    /// </summary>
    public void ClearPhase()
    {
        // The update event for the last lecture fires before the completion event.
        LectureTID = LectureMaxTID;
        Complete = true;
    }

    ///<summary>
    ///강의 설정
    ///<para>이미 완료된 강의는 설정되지 않음</para>
    ///</summary>
    public void SetLecture(int tid)
    {
        if (InPhase(tid))
            LectureTID = tid;
        else
            Log.Warning("[PlayerTutorial] is not in phase {0}~{1}, {2}", LectureMinTID, LectureMaxTID, tid);
    }

    ///<summary>
    ///간편하게 현재 강의 카테고리를 받아옴
    ///</summary>
    public LectureCategory GetLectureCategory()
    {
        // The category is the last two decimal digits, e.g. 1203 gives 3. A negative TID gives a
        // negative remainder.
        int index = LectureTID % 100;
        LectureCategory category = (LectureCategory)index;
        return category;
    }

    ///<summary>
    ///간편하게 현재 Phase 카테고리를 받아옴
    ///</summary>
    public PhaseCategory GetPhaseCategory()
    {
        int index = TID % 100;
        return (PhaseCategory)index;
    }

    /// <summary>
    /// 강의 안내에 대해 나만 보고 넘어가고 싶은 튜토리얼 구간
    /// </summary>
    public bool NonPhase;
}
